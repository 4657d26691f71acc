// Part of the stand-in for Welletec.Pilot.XpsRender's signature helpers (the maker's library is not
// available): where signatures live in a package (the OPC digital signature origin part, one
// signature part per signature and its certificate part), shared by DigitalSignatureExporter and
// XpsSignatureHelper.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Welletec.Pilot.XpsRender.Tools;

namespace Welletec.Pilot.XpsRender.Signatures
{
    internal static class XpsSignatureParts
    {
        public const string ORIGIN_RELS_TYPE = "http://schemas.openxmlformats.org/package/2006/relationships/digital-signature/origin";
        public const string SIGNATURE_RELS_TYPE = "http://schemas.openxmlformats.org/package/2006/relationships/digital-signature/signature";
        public const string CERTIFICATE_RELS_TYPE = "http://schemas.openxmlformats.org/package/2006/relationships/digital-signature/certificate";
        public const string ORIGIN_CONTENT_TYPE = "application/vnd.openxmlformats-package.digital-signature-origin";
        public const string SIGNATURE_CONTENT_TYPE = "application/vnd.openxmlformats-package.digital-signature-xmlsignature+xml";
        public const string CERTIFICATE_CONTENT_TYPE = "application/vnd.openxmlformats-package.digital-signature-certificate";

        public static readonly Uri OriginUri = XpsTools.GetPartUri("/package/services/digital-signature/origin.psdor");

        public static Uri SignatureUri(Guid id)
        {
            return XpsTools.GetPartUri("/package/services/digital-signature/xml-signature/" + id.ToString("N") + ".psdsxs");
        }

        public static Uri CertificateUri(Guid id)
        {
            return XpsTools.GetPartUri("/package/services/digital-signature/certificate/" + id.ToString("N") + ".cer");
        }

        public static PackagePart FindOrigin(Package package)
        {
            var relationship = package.GetRelationshipsByType(ORIGIN_RELS_TYPE).FirstOrDefault();
            if (relationship == null)
                return package.PartExists(OriginUri) ? package.GetPart(OriginUri) : null;
            var uri = PackUriHelper.ResolvePartUri(new Uri("/", UriKind.Relative), relationship.TargetUri);
            return package.PartExists(uri) ? package.GetPart(uri) : null;
        }

        public static IEnumerable<PackagePart> FindSignatureParts(PackagePart origin)
        {
            var package = origin.Package;
            foreach (var relationship in origin.GetRelationshipsByType(SIGNATURE_RELS_TYPE).ToList())
            {
                var uri = PackUriHelper.ResolvePartUri(origin.Uri, relationship.TargetUri);
                if (package.PartExists(uri))
                    yield return package.GetPart(uri);
            }
        }

        public static PackagePart FindCertificatePart(PackagePart signaturePart)
        {
            var package = signaturePart.Package;
            var relationship = signaturePart.GetRelationshipsByType(CERTIFICATE_RELS_TYPE).FirstOrDefault();
            if (relationship == null)
                return null;
            var uri = PackUriHelper.ResolvePartUri(signaturePart.Uri, relationship.TargetUri);
            return package.PartExists(uri) ? package.GetPart(uri) : null;
        }

        /// <summary>
        /// The Guid in the part name, or a stable id made from the part name when it holds none.
        /// </summary>
        public static Guid GetId(Uri partUri)
        {
            var name = Path.GetFileNameWithoutExtension(partUri.OriginalString);
            if (Guid.TryParse(name, out var id))
                return id;
            using (var md5 = MD5.Create())
                return new Guid(md5.ComputeHash(Encoding.UTF8.GetBytes(partUri.OriginalString.ToLowerInvariant())));
        }

        public static byte[] ReadAll(PackagePart part)
        {
            using (var stream = part.GetStream(FileMode.Open, FileAccess.Read))
            using (var copy = new MemoryStream())
            {
                stream.CopyTo(copy);
                return copy.ToArray();
            }
        }
    }
}
