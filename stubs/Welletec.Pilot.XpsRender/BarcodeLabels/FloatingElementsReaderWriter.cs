// Stand-in for Welletec.Pilot.XpsRender's FloatingElementsReaderWriter (the maker's library is not
// available): reads and writes the text labels and barcode parts (plain text) of a package, the
// same parts the program's FileSaver writes.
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

        public void WriteLabels(Package package, TextLabelList labels)
        {
            Write(package, labels.TextLabelListToString(), Constants.LABELS_RELS_TYPE, Constants.LABELS_PIECE_NAME,
                Constants.LABELS_CONTENT_TYPE);
        }

        public void WriteBarcode(Package package, string barcode)
        {
            Write(package, barcode, Constants.BARCODE_RELS_TYPE, Constants.BARCODE_PIECE_NAME, Constants.BARCODE_CONTENT_TYPE);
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

        private static void Write(Package package, string text, string relsType, string pieceName, string contentType)
        {
            using (var stream = XpsTools.GetStreamInPackage(package, relsType, pieceName, contentType, true))
            using (var writer = new StreamWriter(stream))
            {
                writer.Write(text ?? string.Empty);
            }
        }
    }
}
