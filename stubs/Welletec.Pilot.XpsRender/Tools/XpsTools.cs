// Stand-in for Welletec.Pilot.XpsRender's XpsTools (the maker's library is not available): reads
// and writes the viewer's own data parts of a package (a part under a fixed name, joined to the
// package by a relationship of its own type).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using Welletec.Pilot.XpsRender.GraphicLayer;

namespace Welletec.Pilot.XpsRender.Tools
{
    public static class XpsTools
    {
        public static bool IsDataFileExist(Package package, string relsType, string pieceName, string contentType)
        {
            return package.PartExists(GetPartUri(pieceName));
        }

        /// <summary>
        /// With forWriting the part (and its relationship) is created when missing and its stream is
        /// returned empty; otherwise the existing part is opened for reading, or null is returned
        /// when it does not exist.
        /// </summary>
        public static Stream GetStreamInPackage(Package package, string relsType, string pieceName, string contentType,
            bool forWriting)
        {
            var partUri = GetPartUri(pieceName);
            if (!forWriting)
            {
                if (!package.PartExists(partUri))
                    return null;
                var access = package.FileOpenAccess == FileAccess.Read ? FileAccess.Read : FileAccess.ReadWrite;
                return package.GetPart(partUri).GetStream(FileMode.Open, access);
            }

            var part = package.PartExists(partUri)
                ? package.GetPart(partUri)
                : package.CreatePart(partUri, contentType, CompressionOption.Normal);
            if (!package.GetRelationshipsByType(relsType).Any(r => r.TargetUri == partUri))
                package.CreateRelationship(partUri, TargetMode.Internal, relsType);

            var stream = part.GetStream(FileMode.Create, FileAccess.ReadWrite);
            stream.SetLength(0);
            return stream;
        }

        internal static Uri GetPartUri(string pieceName)
        {
            return PackUriHelper.CreatePartUri(new Uri(pieceName, UriKind.Relative));
        }

        /// <summary>
        /// Graphic layer elements are the same when their ElementId is.
        /// </summary>
        public class GraphicLayerElementComparer : IEqualityComparer<GraphicLayerElement>
        {
            public bool Equals(GraphicLayerElement x, GraphicLayerElement y)
            {
                if (ReferenceEquals(x, y))
                    return true;
                if (x == null || y == null)
                    return false;
                return x.ElementId == y.ElementId;
            }

            public int GetHashCode(GraphicLayerElement obj)
            {
                return obj?.ElementId.GetHashCode() ?? 0;
            }
        }
    }
}
