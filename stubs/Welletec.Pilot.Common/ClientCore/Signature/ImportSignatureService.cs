// Stand-in for Welletec.Pilot.ClientCore.Signature's ImportSignatureService (the maker's library is
// not available): reads signature files (DER, or base64 text) into ImportedSignature values.
using System;
using System.Collections.Generic;
using System.IO;
using Welletec.Pilot.Common.Signatures;

namespace Welletec.Pilot.ClientCore.Signature
{
    public class ImportSignatureService
    {
        /// <summary>
        /// One ImportedSignature per readable file, in the order given; a file that cannot be read
        /// is left out. A file whose content is no signature is still returned, for the checker to
        /// report.
        /// </summary>
        public List<ImportedSignature> GetSignatures(IList<string> filePaths, bool showErrors)
        {
            var signatures = new List<ImportedSignature>();
            if (filePaths == null)
                return signatures;

            foreach (var path in filePaths)
            {
                byte[] content;
                try
                {
                    content = File.ReadAllBytes(path);
                }
                catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is ArgumentException || ex is NotSupportedException)
                {
                    continue;
                }

                var base64 = new DetachedSignature(content).ToBase64();
                signatures.Add(new ImportedSignature(Guid.NewGuid(), base64, path));
            }
            return signatures;
        }
    }
}
