// Stand-in for Welletec.Pilot.XpsRender's FloatingElementsReaderWriter (the maker's library is not
// available): reads the text labels and barcode parts (plain text) of a package, the same parts the
// program's FileSaver writes.
using System.IO;
using System.IO.Packaging;
using Welletec.Pilot.XpsRender.Tools;

namespace Welletec.Pilot.XpsRender.BarcodeLabels
{
    public class FloatingElementsReaderWriter : IFloatingElementsReaderWriter
    {
        /// <summary>
        /// The stored labels text, or an empty string when the package has none.
        /// </summary>
        public string ReadLabel(Package package)
        {
            return Read(package, Constants.LABELS_RELS_TYPE, Constants.LABELS_PIECE_NAME, Constants.LABELS_CONTENT_TYPE);
        }

        /// <summary>
        /// The stored barcode, or an empty string when the package has none.
        /// </summary>
        public string ReadBarcode(Package package)
        {
            return Read(package, Constants.BARCODE_RELS_TYPE, Constants.BARCODE_PIECE_NAME, Constants.BARCODE_CONTENT_TYPE);
        }

        private static string Read(Package package, string relsType, string pieceName, string contentType)
        {
            if (!XpsTools.IsDataFileExist(package, relsType, pieceName, contentType))
                return string.Empty;
            using (var stream = XpsTools.GetStreamInPackage(package, relsType, pieceName, contentType, false))
            using (var reader = new StreamReader(stream))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
