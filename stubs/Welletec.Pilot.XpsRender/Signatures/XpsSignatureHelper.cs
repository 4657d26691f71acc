// Stand-in for Welletec.Pilot.XpsRender's XpsSignatureHelper (the maker's library is not
// available): removes the signature parts of a package, and writes signatures into a package as
// signature parts (content copied as given; nothing is signed or checked here).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Packaging;
using System.Linq;

namespace Welletec.Pilot.XpsRender.Signatures
{
    public static class XpsSignatureHelper
    {
        public static void RemoveSignatures(Package package)
        {
            var origin = XpsSignatureParts.FindOrigin(package);
            if (origin == null)
                return;
            foreach (var signaturePart in XpsSignatureParts.FindSignatureParts(origin).ToList())
            {
                var certificatePart = XpsSignatureParts.FindCertificatePart(signaturePart);
                if (certificatePart != null)
                    package.DeletePart(certificatePart.Uri);
                package.DeletePart(signaturePart.Uri);
            }
            foreach (var relationship in package.GetRelationshipsByType(XpsSignatureParts.ORIGIN_RELS_TYPE).ToList())
                package.DeleteRelationship(relationship.Id);
            package.DeletePart(origin.Uri);
        }

        /// <summary>
        /// Adds each signature not yet in the package; Error when the stream holds no package that
        /// can be written.
        /// </summary>
        public static SignResult MergeDigitalSignatures(List<DigitalSignature> digitalSignatures, Stream stream)
        {
            try
            {
                stream.Position = 0;
                using (var package = Package.Open(stream, FileMode.Open, FileAccess.ReadWrite))
                {
                    if (digitalSignatures == null || digitalSignatures.Count == 0)
                        return SignResult.Success;
                    var origin = XpsSignatureParts.FindOrigin(package) ?? CreateOrigin(package);
                    foreach (var signature in digitalSignatures)
                        AddSignature(package, origin, signature);
                }
                return SignResult.Success;
            }
            catch (Exception ex) when (ex is IOException || ex is InvalidOperationException || ex is ArgumentException)
            {
                return SignResult.Error;
            }
        }

        private static PackagePart CreateOrigin(Package package)
        {
            var origin = package.CreatePart(XpsSignatureParts.OriginUri, XpsSignatureParts.ORIGIN_CONTENT_TYPE, CompressionOption.NotCompressed);
            package.CreateRelationship(origin.Uri, TargetMode.Internal, XpsSignatureParts.ORIGIN_RELS_TYPE);
            return origin;
        }

        private static void AddSignature(Package package, PackagePart origin, DigitalSignature signature)
        {
            var signatureUri = XpsSignatureParts.SignatureUri(signature.Id);
            if (package.PartExists(signatureUri))
                return;
            var signaturePart = package.CreatePart(signatureUri, XpsSignatureParts.SIGNATURE_CONTENT_TYPE, CompressionOption.Normal);
            Write(signaturePart, signature.Signature);
            origin.CreateRelationship(signatureUri, TargetMode.Internal, XpsSignatureParts.SIGNATURE_RELS_TYPE);

            if (signature.Certificate == null)
                return;
            var certificateUri = XpsSignatureParts.CertificateUri(signature.Id);
            var certificatePart = package.PartExists(certificateUri)
                ? package.GetPart(certificateUri)
                : package.CreatePart(certificateUri, XpsSignatureParts.CERTIFICATE_CONTENT_TYPE, CompressionOption.Normal);
            Write(certificatePart, signature.Certificate);
            signaturePart.CreateRelationship(certificateUri, TargetMode.Internal, XpsSignatureParts.CERTIFICATE_RELS_TYPE);
        }

        private static void Write(PackagePart part, byte[] content)
        {
            using (var stream = part.GetStream(FileMode.Create, FileAccess.ReadWrite))
            {
                stream.SetLength(0);
                stream.Write(content, 0, content.Length);
            }
        }
    }
}
