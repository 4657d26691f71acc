// Stand-in for Welletec.Pilot.XpsRender's XpsSignatureSettings (the maker's library is not
// available): lists the signatures embedded in a package for the signature panel. Plain: one entry
// per signature part, signed, named after its certificate's subject (CN) when it has one; nothing is
// checked.
using System.Collections.ObjectModel;
using System.IO.Packaging;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace Welletec.Pilot.XpsRender.Signatures
{
    public class XpsSignatureSettings
    {
        private readonly ISignatureProxy _signatureProxy;

        public XpsSignatureSettings(ISignatureProxy signatureProxy)
        {
            _signatureProxy = signatureProxy;
        }

        public Collection<SignatureDisplayParams> GetSignatureDisplayParams(Package package)
        {
            var result = new Collection<SignatureDisplayParams>();
            foreach (var signature in DigitalSignatureExporter.ExportFromPackage(package))
            {
                var displayParams = new SignatureDisplayParams(signature.Id, default(CadesType))
                {
                    IsSigned = true
                };
                if (signature.Certificate != null)
                {
                    try
                    {
                        var certificate = new X509Certificate(signature.Certificate);
                        displayParams.ObsoleteCertificate = certificate;
                        displayParams.SignerName = new SignatureTitleFormatter(string.Empty).GetCertificateTitle(
                            certificate.Subject, certificate.Issuer, _signatureProxy as ISignatureTitleOrgUnitProvider);
                    }
                    catch (CryptographicException)
                    {
                    }
                }
                result.Add(displayParams);
            }
            return result;
        }
    }
}
