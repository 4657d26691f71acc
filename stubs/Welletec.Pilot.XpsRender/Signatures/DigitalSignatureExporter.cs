// Stand-in for Welletec.Pilot.XpsRender's DigitalSignatureExporter (the maker's library is not
// available): reads the signatures embedded in an XPS package (its OPC signature parts).
using System.Collections.Generic;
using System.IO;
using System.IO.Packaging;

namespace Welletec.Pilot.XpsRender.Signatures
{
    public class DigitalSignatureExporter
    {
        /// <summary>
        /// Reads the package from the stream's start; the stream is left open.
        /// </summary>
        public List<DigitalSignature> ExportFromXps(Stream xpsStream)
        {
            xpsStream.Position = 0;
            using (var package = Package.Open(xpsStream, FileMode.Open, FileAccess.Read))
                return ExportFromPackage(package);
        }

        internal static List<DigitalSignature> ExportFromPackage(Package package)
        {
            var result = new List<DigitalSignature>();
            var origin = XpsSignatureParts.FindOrigin(package);
            if (origin == null)
                return result;
            foreach (var signaturePart in XpsSignatureParts.FindSignatureParts(origin))
            {
                var certificatePart = XpsSignatureParts.FindCertificatePart(signaturePart);
                result.Add(new DigitalSignature(XpsSignatureParts.GetId(signaturePart.Uri),
                    XpsSignatureParts.ReadAll(signaturePart),
                    certificatePart == null ? null : XpsSignatureParts.ReadAll(certificatePart)));
            }
            return result;
        }
    }
}
