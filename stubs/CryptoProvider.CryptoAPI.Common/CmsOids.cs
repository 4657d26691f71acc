// Stand-in helper for CryptoProvider.CryptoAPI.Common (the maker's library is not available): the
// CMS/CAdES attribute identifiers the signature checks look for.
namespace CryptoProvider.CryptoAPI.Common
{
    internal static class CmsOids
    {
        public const string SigningTime = "1.2.840.113549.1.9.5";
        public const string SigPolicyId = "1.2.840.113549.1.9.16.2.15";
        public const string SignatureTimeStampToken = "1.2.840.113549.1.9.16.2.14";
        public const string CompleteCertificateRefs = "1.2.840.113549.1.9.16.2.21";
        public const string CompleteRevocationRefs = "1.2.840.113549.1.9.16.2.22";
        public const string CertValues = "1.2.840.113549.1.9.16.2.23";
        public const string RevocationValues = "1.2.840.113549.1.9.16.2.24";
        public const string EscTimeStamp = "1.2.840.113549.1.9.16.2.25";
        public const string CertCrlTimestamp = "1.2.840.113549.1.9.16.2.26";
        public const string ArchiveTimestamp = "1.2.840.113549.1.9.16.2.27";
        public const string ArchiveTimestampV2 = "1.2.840.113549.1.9.16.2.48";
        public const string ArchiveTimestampV3 = "0.4.0.1733.2.4";
        public const string SignerAttr = "1.2.840.113549.1.9.16.2.18";
        public const string SignerAttrV2 = "1.2.840.113549.1.9.16.2.49";
    }
}
