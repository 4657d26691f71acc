// Stand-in for Welletec.Pilot.ClientCore.Signature's ImportedSignature (the maker's library is not
// available): one detached signature read for checking; Signature holds the base64 text (as ASCII
// bytes) of the signature's DER bytes, FilePath the file it came from.
using System;
using System.Text;

namespace Welletec.Pilot.ClientCore.Signature
{
    public class ImportedSignature
    {
        public ImportedSignature(Guid id, string signatureBase64, string filePath)
        {
            Id = id;
            Signature = Encoding.ASCII.GetBytes(signatureBase64 ?? string.Empty);
            FilePath = filePath;
        }

        public Guid Id { get; }

        public byte[] Signature { get; }

        public string FilePath { get; }
    }
}
