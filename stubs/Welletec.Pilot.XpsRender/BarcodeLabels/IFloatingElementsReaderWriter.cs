// Stand-in for Welletec.Pilot.XpsRender's IFloatingElementsReaderWriter (the maker's library is not
// available): reads the text labels and barcode parts of a package.
using System.IO.Packaging;

namespace Welletec.Pilot.XpsRender.BarcodeLabels
{
    public interface IFloatingElementsReaderWriter
    {
        string ReadLabel(Package package);

        string ReadBarcode(Package package);
    }
}
