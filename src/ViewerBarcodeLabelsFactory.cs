/*
 * Builds barcode-label importers and modifiers for the viewer. Each call returns a new object:
 * every importer gets its own FloatingElementsReaderWriter, and every modifier shares the
 * factory's file saver.
 */
using Welletec.Pilot.XpsRender.BarcodeLabels;

namespace Welletec.Pilot.PilotPDF
{
    internal class ViewerBarcodeLabelsFactory : IBarcodeLabelsFactory
    {
        private readonly IFileSaver _fileSaver;

        public ViewerBarcodeLabelsFactory(IFileSaver fileSaver)
        {
            _fileSaver = fileSaver;
        }

        public IBarcodeLabelImporter GetImporter()
        {
            return new BarcodeLabelImporter(new FloatingElementsReaderWriter());
        }

        public IBarcodeLabelImporter GetImporter(ProjectionsRepository.IObject source)
        {
            // The source object is ignored, so this overload behaves exactly like the
            // parameterless one.
            return new BarcodeLabelImporter(new FloatingElementsReaderWriter());
        }

        public IBarcodeLabelsModifier GetModifier()
        {
            return new BarcodeLabelsModifier(_fileSaver);
        }
    }
}
