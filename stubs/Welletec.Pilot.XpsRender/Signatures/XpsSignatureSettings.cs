// Stand-in for Welletec.Pilot.XpsRender's XpsSignatureSettings (the maker's library is not
// available): lists the signatures embedded in a package for the signature panel. Plain: one signed
// entry per signature part; nothing is checked.
using System.Collections.ObjectModel;
using System.IO.Packaging;

namespace Welletec.Pilot.XpsRender.Signatures
{
    public class XpsSignatureSettings
    {
        public XpsSignatureSettings(ISignatureProxy signatureProxy)
        {
        }

        public Collection<SignatureDisplayParams> GetSignatureDisplayParams(Package package)
        {
            var result = new Collection<SignatureDisplayParams>();
            foreach (var signature in DigitalSignatureExporter.ExportFromPackage(package))
            {
                result.Add(new SignatureDisplayParams(signature.Id, default(CadesType)) { IsSigned = true });
            }
            return result;
        }
    }
}
