// Part of the stand-in for Welletec.Pilot.Common's signature types (the maker's library is not
// available): a signature file holds either DER bytes or their base64 text (optionally PEM-armoured);
// this gives the DER bytes in both cases.
using System;
using System.Linq;
using System.Text;

namespace Welletec.Pilot.Common.Signatures
{
    internal static class SignatureBytes
    {
        private const byte ASN1_SEQUENCE = 0x30;

        /// <summary>
        /// DER bytes are returned as they are; base64 text is decoded; anything else is returned
        /// unchanged, so that the verifier reports it as no signature.
        /// </summary>
        public static byte[] ToDer(byte[] content)
        {
            if (content == null || content.Length == 0 || content[0] == ASN1_SEQUENCE)
                return content ?? new byte[0];

            var text = Encoding.ASCII.GetString(content);
            var body = string.Concat(text
                .Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries)
                .Where(line => !line.TrimStart().StartsWith("-----", StringComparison.Ordinal)));
            body = new string(body.Where(c => !char.IsWhiteSpace(c)).ToArray());
            try
            {
                return body.Length == 0 ? content : Convert.FromBase64String(body);
            }
            catch (FormatException)
            {
                return content;
            }
        }
    }
}
