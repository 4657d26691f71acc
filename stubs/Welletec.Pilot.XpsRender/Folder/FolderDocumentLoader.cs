// Stand-in for Welletec.Pilot.XpsRender's FolderDocumentLoader (the maker's library is not
// available): finds the PDF, XPS and OXPS files of a folder and its subfolders and reads their page
// counts and sizes. XPS/OXPS pages are read from the package (System.IO.Packaging), PDF pages with
// PdfPig.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Xml.Linq;
using UglyToad.PdfPig;
using UglyToad.PdfPig.Core;
using UglyToad.PdfPig.Exceptions;
using Welletec.Pilot.Common;

namespace Welletec.Pilot.XpsRender.Folder
{
    public static class FolderDocumentLoader
    {
        /// <summary>
        /// The loader asks whether to go on each time this many more pages have been loaded.
        /// </summary>
        private const int PAGES_BEFORE_ASKING = 1000;

        private static readonly Size A4 = new Size(793.7, 1122.5);

        /// <summary>
        /// The document files of the folder and its subfolders, ordered by path.
        /// </summary>
        public static IReadOnlyList<string> EnumerateDocuments(string folderPath)
        {
            if (string.IsNullOrEmpty(folderPath) || !Directory.Exists(folderPath))
                return new List<string>();
            return Directory.EnumerateFiles(folderPath, "*", SearchOption.AllDirectories)
                .Where(path => path.IsXpsOrPdfAlike() || path.IsOxpsAlike())
                .OrderBy(path => path, StringComparer.OrdinalIgnoreCase)
                .ToList();
        }

        /// <summary>
        /// Reads the files in the given order. Files that cannot be read are left out. askToKeepLoading
        /// gets the pages loaded so far each time PAGES_BEFORE_ASKING more pages have been loaded, and
        /// loading stops when it answers false. The program passes no cancellation and no progress.
        /// </summary>
        public static FolderDocument Load(string folderPath, IEnumerable<string> paths, CancellationToken cancellationToken,
            Action<int> progress, Func<int, bool> askToKeepLoading)
        {
            var parts = new List<FolderDocumentPart>();
            var pageCount = 0;
            var nextQuestion = PAGES_BEFORE_ASKING;
            foreach (var path in paths)
            {
                var sizes = ReadPageSizes(path);
                if (sizes == null || sizes.Count == 0)
                    continue;
                parts.Add(new FolderDocumentPart(path, pageCount, sizes));
                pageCount += sizes.Count;
                if (pageCount >= nextQuestion)
                {
                    if (askToKeepLoading != null && !askToKeepLoading(pageCount))
                        break;
                    while (nextQuestion <= pageCount)
                        nextQuestion += PAGES_BEFORE_ASKING;
                }
            }
            return new FolderDocument(folderPath, parts);
        }

        private static IReadOnlyList<Size> ReadPageSizes(string path)
        {
            try
            {
                return path.IsPdfAlike()
                    ? ReadPdfPageSizes(path)
                    : ReadXpsPageSizes(path);
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException ||
                                       ex is System.Xml.XmlException || ex is InvalidOperationException ||
                                       ex is ArgumentException || ex is UriFormatException ||
                                       ex is PdfDocumentFormatException || ex is PdfDocumentEncryptedException)
            {
                return null;
            }
        }

        private static IReadOnlyList<Size> ReadXpsPageSizes(string path)
        {
            using (var package = Package.Open(path, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                var sizes = new List<Size>();
                var root = new Uri("/", UriKind.Relative);
                var sequenceRelationship = package.GetRelationships()
                    .FirstOrDefault(r => r.RelationshipType.EndsWith("/fixedrepresentation", StringComparison.OrdinalIgnoreCase));
                if (sequenceRelationship == null)
                    return sizes;
                var sequenceUri = PackUriHelper.ResolvePartUri(root, sequenceRelationship.TargetUri);
                foreach (var documentSource in ReadSources(package, sequenceUri, "DocumentReference"))
                {
                    var documentUri = PackUriHelper.ResolvePartUri(sequenceUri, new Uri(documentSource, UriKind.Relative));
                    foreach (var page in ReadElements(package, documentUri, "PageContent"))
                        sizes.Add(ReadPageSize(package, documentUri, page));
                }
                return sizes;
            }
        }

        private static IEnumerable<string> ReadSources(Package package, Uri partUri, string elementName)
        {
            return ReadElements(package, partUri, elementName)
                .Select(element => (string)element.Attribute("Source"))
                .Where(source => !string.IsNullOrEmpty(source))
                .ToList();
        }

        private static List<XElement> ReadElements(Package package, Uri partUri, string elementName)
        {
            if (!package.PartExists(partUri))
                return new List<XElement>();
            using (var stream = package.GetPart(partUri).GetStream(FileMode.Open, FileAccess.Read))
                return XDocument.Load(stream).Root?.Elements().Where(e => e.Name.LocalName == elementName).ToList()
                       ?? new List<XElement>();
        }

        private static Size ReadPageSize(Package package, Uri documentUri, XElement pageContent)
        {
            var width = ParseDouble((string)pageContent.Attribute("Width"));
            var height = ParseDouble((string)pageContent.Attribute("Height"));
            var source = (string)pageContent.Attribute("Source");
            if ((width == null || height == null) && !string.IsNullOrEmpty(source))
            {
                var pageUri = PackUriHelper.ResolvePartUri(documentUri, new Uri(source, UriKind.Relative));
                if (package.PartExists(pageUri))
                {
                    using (var stream = package.GetPart(pageUri).GetStream(FileMode.Open, FileAccess.Read))
                    {
                        var page = XDocument.Load(stream).Root;
                        width = width ?? ParseDouble((string)page?.Attribute("Width"));
                        height = height ?? ParseDouble((string)page?.Attribute("Height"));
                    }
                }
            }
            return width != null && height != null ? new Size(width.Value, height.Value) : A4;
        }

        /// <summary>
        /// The page sizes PdfPig reads, converted from points to 1/96 inch.
        /// </summary>
        private static IReadOnlyList<Size> ReadPdfPageSizes(string path)
        {
            using (var document = PdfDocument.Open(path))
                return document.GetPages().Select(page => new Size(page.Width * 96 / 72, page.Height * 96 / 72)).ToList();
        }

        private static double? ParseDouble(string text)
        {
            return double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out var value) ? value : (double?)null;
        }
    }
}
