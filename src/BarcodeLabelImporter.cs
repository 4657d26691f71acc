/*
 * Reads barcode text labels and a barcode description from a package through the injected
 * floating-elements reader/writer and wraps both in BarcodeLabelsEventArgs. Only the synchronous
 * calls produce results: LoadAsync throws NotSupportedException, and the parameterless Load
 * returns empty strings for both parts.
 */
using System;
using System.IO.Packaging;
using Welletec.Pilot.XpsRender.BarcodeLabels;
using Welletec.Pilot.XpsRender.Tools;

namespace Welletec.Pilot.PilotPDF
{
    internal class BarcodeLabelImporter : IBarcodeLabelImporter
    {
        private readonly IFloatingElementsReaderWriter _barcodeLabelReaderWriter;
        public EventHandler<BarcodeLabelsEventArgs> OnLoaded { get; set; }

        public BarcodeLabelImporter(IFloatingElementsReaderWriter barcodeLabelReaderWriter)
        {
            _barcodeLabelReaderWriter = barcodeLabelReaderWriter;
        }

        public void LoadAsync(DocumentContext context)
        {
            throw new NotSupportedException();
        }

        public BarcodeLabelsEventArgs Load()
        {
            return new BarcodeLabelsEventArgs(String.Empty, String.Empty);
        }

        public BarcodeLabelsEventArgs Load(Package package)
        {
            // Labels are read before the barcode, and both come from the same package instance.
            var labels = _barcodeLabelReaderWriter.ReadLabel(package);
            var barcode = _barcodeLabelReaderWriter.ReadBarcode(package);

            return new BarcodeLabelsEventArgs(labels, barcode);
        }
    }
}
