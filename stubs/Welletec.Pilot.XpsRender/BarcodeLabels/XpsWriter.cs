// Stand-in for Welletec.Pilot.XpsRender's BarcodeLabels.XpsWriter (the maker's library is not
// available): GetEmptyXps writes a minimal XPS package (one fixed document of blank fixed pages of
// the given sizes, in 1/96 inch) with System.IO.Packaging.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Packaging;
using System.Xml.Linq;
using Welletec.Pilot.XpsRender.Tools;

namespace Welletec.Pilot.XpsRender.BarcodeLabels
{
    public static class XpsWriter
    {
        private const string FIXED_REPRESENTATION = "http://schemas.microsoft.com/xps/2005/06/fixedrepresentation";
        private const string SEQUENCE_CONTENT_TYPE = "application/vnd.ms-package.xps-fixeddocumentsequence+xml";
        private const string DOCUMENT_CONTENT_TYPE = "application/vnd.ms-package.xps-fixeddocument+xml";
        private const string PAGE_CONTENT_TYPE = "application/vnd.ms-package.xps-fixedpage+xml";
        private static readonly XNamespace Xps = "http://schemas.microsoft.com/xps/2005/06";

        public static Stream GetEmptyXps(List<System.Windows.Size> pageSizes)
        {
            var result = new MemoryStream();
            using (var package = Package.Open(result, FileMode.Create, FileAccess.ReadWrite))
            {
                var sequenceUri = XpsTools.GetPartUri("/FixedDocumentSequence.fdseq");
                var documentUri = XpsTools.GetPartUri("/Documents/1/FixedDocument.fdoc");

                var document = new XElement(Xps + "FixedDocument");
                var documentPart = package.CreatePart(documentUri, DOCUMENT_CONTENT_TYPE, CompressionOption.Normal);
                for (var i = 0; i < pageSizes.Count; i++)
                {
                    var width = Format(pageSizes[i].Width);
                    var height = Format(pageSizes[i].Height);
                    var pageUri = XpsTools.GetPartUri("/Documents/1/Pages/" + (i + 1) + ".fpage");
                    var pagePart = package.CreatePart(pageUri, PAGE_CONTENT_TYPE, CompressionOption.Normal);
                    Save(pagePart, new XElement(Xps + "FixedPage",
                        new XAttribute("Width", width),
                        new XAttribute("Height", height),
                        new XAttribute(XNamespace.Xml + "lang", "und")));
                    document.Add(new XElement(Xps + "PageContent",
                        new XAttribute("Source", pageUri.OriginalString),
                        new XAttribute("Width", width),
                        new XAttribute("Height", height)));
                }
                Save(documentPart, document);

                var sequencePart = package.CreatePart(sequenceUri, SEQUENCE_CONTENT_TYPE, CompressionOption.Normal);
                Save(sequencePart, new XElement(Xps + "FixedDocumentSequence",
                    new XElement(Xps + "DocumentReference", new XAttribute("Source", documentUri.OriginalString))));
                package.CreateRelationship(sequenceUri, TargetMode.Internal, FIXED_REPRESENTATION);
            }
            result.Position = 0;
            return result;
        }

        private static string Format(double value)
        {
            return value.ToString("0.##", CultureInfo.InvariantCulture);
        }

        private static void Save(PackagePart part, XElement root)
        {
            using (var stream = part.GetStream(FileMode.Create, FileAccess.Write))
                new XDocument(root).Save(stream);
        }
    }
}
