// Stand-in for CryptoProvider.CryptoAPI.Common's SigningUtils (the maker's library is not available):
// reads a detached CMS/PKCS#7 signature with BouncyCastle: self-signed test of the signer
// certificate, CN of a subject, signing date; plus reading a stream into memory.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using CryptoProvider.CryptoAPI.Common.SignatureValidators;
using Org.BouncyCastle.Asn1.Cms;
using Org.BouncyCastle.Cms;
using Org.BouncyCastle.Tsp;
using Org.BouncyCastle.X509;

namespace CryptoProvider.CryptoAPI.Common
{
    public static class SigningUtils
    {
        public const string SignDateFormat = "dd.MM.yyyy HH:mm:ss";

        /// <summary>
        /// True when the first signer's certificate in the CMS signature is issued by itself and its
        /// signature verifies with its own key. Throws if the bytes are not a CMS signature.
        /// </summary>
        public static bool IsCertificateSelfSigned(byte[] signature)
        {
            var signedData = new CmsSignedData(signature);
            return IsSelfSigned(GetSignerCertificate(signedData, GetFirstSigner(signedData)));
        }

        public static byte[] StreamToArray(Stream stream)
        {
            using (var memory = new MemoryStream())
            {
                stream.CopyTo(memory);
                return memory.ToArray();
            }
        }

        /// <summary>
        /// The CN value of a distinguished name such as "CN=Ann Lee, O=Firm"; empty when there is
        /// none.
        /// </summary>
        public static string GetCNPart(string subject)
        {
            if (string.IsNullOrEmpty(subject))
                return string.Empty;

            foreach (var part in SplitDistinguishedName(subject))
            {
                var equals = part.IndexOf('=');
                if (equals <= 0)
                    continue;
                var key = part.Substring(0, equals).Trim();
                if (!key.Equals("CN", StringComparison.OrdinalIgnoreCase) && key != "2.5.4.3" && key != "OID.2.5.4.3")
                    continue;
                var value = part.Substring(equals + 1).Trim();
                if (value.Length >= 2 && value[0] == '"' && value[value.Length - 1] == '"')
                    value = value.Substring(1, value.Length - 2).Replace("\"\"", "\"");
                return value;
            }
            return string.Empty;
        }

        /// <summary>
        /// The signing time (signing-time attribute, else the signature time-stamp for T and later
        /// levels) in local time as "dd.MM.yyyy HH:mm:ss"; null when the signature carries no time.
        /// </summary>
        public static string GetSignDate(SignatureSigner signer, CadesLevel cadesLevel)
        {
            var time = GetSigningTime(signer.Information);
            if (time == null && cadesLevel >= CadesLevel.T)
                time = GetTimeStampTime(signer.Information);
            return time?.ToLocalTime().ToString(SignDateFormat, CultureInfo.InvariantCulture);
        }

        internal static SignerInformation GetFirstSigner(CmsSignedData signedData)
        {
            var signer = signedData.GetSignerInfos().GetSigners().FirstOrDefault();
            if (signer == null)
                throw new CmsException("The signature holds no signer.");
            return signer;
        }

        internal static X509Certificate GetSignerCertificate(CmsSignedData signedData, SignerInformation signer)
        {
            var certificate = signedData.GetCertificates().EnumerateMatches(signer.SignerID).FirstOrDefault();
            if (certificate == null)
                throw new CmsException("The signer's certificate is not in the signature.");
            return certificate;
        }

        internal static bool IsSelfSigned(X509Certificate certificate)
        {
            return IsIssuerOf(certificate, certificate);
        }

        internal static bool IsIssuerOf(X509Certificate issuer, X509Certificate certificate)
        {
            if (!issuer.SubjectDN.Equivalent(certificate.IssuerDN))
                return false;
            try
            {
                certificate.Verify(issuer.GetPublicKey());
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private static DateTime? GetSigningTime(SignerInformation signer)
        {
            var attribute = signer.SignedAttributes?[new Org.BouncyCastle.Asn1.DerObjectIdentifier(CmsOids.SigningTime)];
            if (attribute == null || attribute.AttrValues.Count == 0)
                return null;
            return Time.GetInstance(attribute.AttrValues[0]).ToDateTime();
        }

        private static DateTime? GetTimeStampTime(SignerInformation signer)
        {
            var attribute = signer.UnsignedAttributes?[new Org.BouncyCastle.Asn1.DerObjectIdentifier(CmsOids.SignatureTimeStampToken)];
            if (attribute == null || attribute.AttrValues.Count == 0)
                return null;
            var token = new TimeStampToken(new CmsSignedData(attribute.AttrValues[0].GetEncoded()));
            return token.TimeStampInfo.GenTime;
        }

        private static string[] SplitDistinguishedName(string name)
        {
            // Splits on ',' or ';' outside quotes and not escaped with a backslash.
            var parts = new System.Collections.Generic.List<string>();
            var current = new StringBuilder();
            var quoted = false;
            for (var i = 0; i < name.Length; i++)
            {
                var c = name[i];
                if (c == '\\' && i + 1 < name.Length)
                {
                    current.Append(name[++i]);
                    continue;
                }
                if (c == '"')
                    quoted = !quoted;
                if (!quoted && (c == ',' || c == ';'))
                {
                    parts.Add(current.ToString());
                    current.Clear();
                    continue;
                }
                current.Append(c);
            }
            parts.Add(current.ToString());
            return parts.ToArray();
        }
    }
}
