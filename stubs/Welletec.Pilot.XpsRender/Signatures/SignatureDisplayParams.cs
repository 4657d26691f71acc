// Stand-in for Welletec.Pilot.XpsRender's SignatureDisplayParams (the maker's library is not
// available): what the signature panel shows for one signature or signature slot; carries the values
// it is given.
using System;
using System.Security.Cryptography.X509Certificates;

namespace Welletec.Pilot.XpsRender.Signatures
{
    public class SignatureDisplayParams
    {
        public SignatureDisplayParams(Guid id, CadesType cadesType, bool isRequest = false)
        {
            Id = id;
            CadesType = cadesType;
        }

        public Guid Id { get; }

        public CadesType CadesType { get; }

        public bool IsSigned { get; set; }

        public bool IsChecking { get; set; }

        public bool IsChecked { get; set; }

        public bool CanUserSign { get; set; }

        public bool IsAdditional { get; set; }

        public SignatureCheckResult IsValid { get; set; }

        public bool IsCertificateValid { get; set; }

        public string SignerName { get; set; }

        public string SignDate { get; set; }

        public string Role { get; set; }

        public X509Certificate ObsoleteCertificate { get; set; }
    }
}
