// Stand-in for Welletec.Pilot.XpsRender's GraphicLayerXpsPackagingStrategy (the maker's library is
// not available): finds the content part of a graphic layer element in an XPS package
// (/Pilot/GraphicLayerContent/{contentId}).
using System;
using System.IO;
using System.IO.Packaging;
using Welletec.Pilot.XpsRender.Tools;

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
        /// Opens the element's content part for reading; null when it does not exist. The program
        /// only reads these parts, so create is not used.
        /// </summary>
        public Stream GetPackageStream(string contentType, Guid contentId, bool create)
        {
            return XpsTools.GetStreamInPackage(_package, null, CONTENT_FOLDER + contentId.ToString("N"), contentType, false);
        }
    }
}
