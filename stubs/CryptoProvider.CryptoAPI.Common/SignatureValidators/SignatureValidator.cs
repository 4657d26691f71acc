// Stand-in for CryptoProvider.CryptoAPI.Common's signature validator (the maker's library is not
// available): verifies a detached CMS/PKCS#7 signature over the content with BouncyCastle (message
// digest and the signature over the signed attributes, RSA or GOST alike) and checks the signer's
// certificate chain offline against the certificates in the signature and the trusted root store.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Org.BouncyCastle.Cms;
using Org.BouncyCastle.X509;
using X509Certificate = Org.BouncyCastle.X509.X509Certificate;

namespace CryptoProvider.CryptoAPI.Common.SignatureValidators
{
    public class SignatureValidator
    {
        private const int MaxChainLength = 10;
        private readonly CmsSignedData _signedData;

        internal SignatureValidator(byte[] signature, byte[] content)
        {
            _signedData = new CmsSignedData(new CmsProcessableByteArray(content), signature);
            var information = SigningUtils.GetFirstSigner(_signedData);
            Signer = new SignatureSigner(information, SigningUtils.GetSignerCertificate(_signedData, information));
        }

        public SignatureSigner Signer { get; }

        /// <summary>
        /// Checks every signer of the signature against the content (message digest and the
        /// signature over the signed attributes, with the certificate's public key); throws a
        /// CryptographicException when one does not verify. Certificate validity is left to
        /// ValidateCertificate.
        /// </summary>
        public void ValidateSignature()
        {
            foreach (var signer in _signedData.GetSignerInfos().GetSigners())
            {
                var certificate = SigningUtils.GetSignerCertificate(_signedData, signer);
                bool verified;
                try
                {
                    verified = signer.Verify(certificate.GetPublicKey());
                }
                catch (Exception ex) when (!(ex is CryptographicException))
                {
                    throw new CryptographicException("The signature does not match the document: " + ex.Message, ex);
                }
                if (!verified)
                    throw new CryptographicException("The signature does not match the document.");
            }
        }

        /// <summary>
        /// Offline chain check of the signer's certificate: each certificate must be valid now and
        /// signed by the next one, found in the signature or the certificate stores, up to a root in
        /// the trusted root store. No revocation check. Never throws; the reason for a false result is
        /// in <paramref name="message"/>.
        /// </summary>
        public bool ValidateCertificate(out string message)
        {
            try
            {
                var candidates = _signedData.GetCertificates().EnumerateMatches(null)
                    .Concat(ReadStore(StoreName.CertificateAuthority)).ToList();
                var trustedRoots = ReadStore(StoreName.Root).ToList();
                var current = Signer.BouncyCertificate;
                for (var depth = 0; depth < MaxChainLength; depth++)
                {
                    if (!current.IsValidNow)
                    {
                        message = $"The certificate \"{current.SubjectDN}\" is not valid now.";
                        return false;
                    }
                    if (SigningUtils.IsSelfSigned(current))
                    {
                        if (trustedRoots.Any(root => root.Equals(current)))
                        {
                            message = string.Empty;
                            return true;
                        }
                        message = depth == 0
                            ? "The certificate is self-signed and not trusted."
                            : $"The root certificate \"{current.SubjectDN}\" is not trusted.";
                        return false;
                    }
                    var issuer = candidates.Concat(trustedRoots).FirstOrDefault(c => SigningUtils.IsIssuerOf(c, current));
                    if (issuer == null)
                    {
                        message = $"The issuer certificate of \"{current.SubjectDN}\" was not found.";
                        return false;
                    }
                    current = issuer;
                }
                message = "The certificate chain is too long.";
                return false;
            }
            catch (Exception ex)
            {
                message = ex.Message;
                return false;
            }
        }

        private static IEnumerable<X509Certificate> ReadStore(StoreName storeName)
        {
            var parser = new X509CertificateParser();
            var result = new List<X509Certificate>();
            foreach (var location in new[] {StoreLocation.CurrentUser, StoreLocation.LocalMachine})
            {
                try
                {
                    using (var store = new X509Store(storeName, location))
                    {
                        store.Open(OpenFlags.ReadOnly | OpenFlags.OpenExistingOnly);
                        result.AddRange(store.Certificates.Cast<X509Certificate2>()
                            .Select(c => parser.ReadCertificate(c.RawData)));
                    }
                }
                catch (CryptographicException)
                {
                    // A store that does not exist holds nothing to trust.
                }
            }
            return result;
        }
    }
}
