// Stand-in for the signer of CryptoProvider.CryptoAPI.Common's signature validators (the maker's
// library is not available): the signer's certificate and its CMS signer information.
using System.Security.Cryptography.X509Certificates;
using Org.BouncyCastle.Cms;

namespace CryptoProvider.CryptoAPI.Common.SignatureValidators
{
    public class SignatureSigner
    {
        internal SignatureSigner(SignerInformation information, Org.BouncyCastle.X509.X509Certificate certificate)
        {
            Information = information;
            BouncyCertificate = certificate;
            Certificate = new X509Certificate2(certificate.GetEncoded());
        }

        public X509Certificate2 Certificate { get; }

        internal SignerInformation Information { get; }

        internal Org.BouncyCastle.X509.X509Certificate BouncyCertificate { get; }
    }
}
