using Welletec.Pilot.XpsRender.BarcodeLabels;

namespace Welletec.Pilot.PilotPDF
{
    /// <summary>
    /// The source object is ignored; every importer reads labels from the package itself.
    /// </summary>
    internal class ViewerBarcodeLabelsFactory : IBarcodeLabelsFactory
    {
        private readonly IFileSaver _fileSaver;

        public ViewerBarcodeLabelsFactory(IFileSaver fileSaver)
        {
            _fileSaver = fileSaver;
        }

        public IBarcodeLabelImporter GetImporter()
        {
            var floatingElementsReaderWriter = new FloatingElementsReaderWriter();
            return new BarcodeLabelImporter(floatingElementsReaderWriter);
        }

        public IBarcodeLabelImporter GetImporter(ProjectionsRepository.IObject source)
        {
            var floatingElementsReaderWriter = new FloatingElementsReaderWriter();
            return new BarcodeLabelImporter(floatingElementsReaderWriter);
        }

        public IBarcodeLabelsModifier GetModifier()
        {
            return new BarcodeLabelsModifier(_fileSaver);
        }
    }
}
