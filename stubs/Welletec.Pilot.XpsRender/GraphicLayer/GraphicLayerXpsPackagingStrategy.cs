// Stand-in for Welletec.Pilot.XpsRender's GraphicLayerXpsPackagingStrategy (the maker's library is
// not available): finds the content part of a graphic layer element in an XPS package
// (/Pilot/GraphicLayerContent/{contentId}).
using System;
using System.IO;
using System.IO.Packaging;

namespace Welletec.Pilot.XpsRender.GraphicLayer
{
    public class GraphicLayerXpsPackagingStrategy
    {
        private const string CONTENT_FOLDER = "/Pilot/GraphicLayerContent/";

        private readonly Package _package;

        public GraphicLayerXpsPackagingStrategy(Package package)
        {
            _package = package;
        }

        /// <summary>
        /// With create the part is made (or emptied) and opened for writing; otherwise it is opened
        /// for reading, or null is returned when it does not exist.
        /// </summary>
        public Stream GetPackageStream(string contentType, Guid contentId, bool create)
        {
            var partUri = PackUriHelper.CreatePartUri(new Uri(CONTENT_FOLDER + contentId.ToString("N"), UriKind.Relative));
            if (!create)
            {
                if (!_package.PartExists(partUri))
                    return null;
                var access = _package.FileOpenAccess == FileAccess.Read ? FileAccess.Read : FileAccess.ReadWrite;
                return _package.GetPart(partUri).GetStream(FileMode.Open, access);
            }

            var part = _package.PartExists(partUri)
                ? _package.GetPart(partUri)
                : _package.CreatePart(partUri, contentType, CompressionOption.Normal);
            var stream = part.GetStream(FileMode.Create, FileAccess.ReadWrite);
            stream.SetLength(0);
            return stream;
        }
    }
}
