// Stand-in for Welletec.Pilot.XpsRender's BarcodeLabelContent / IBarcodeLabelContent (the maker's
// library is not available): the text labels and barcode to put into a document. The program only
// passes them on, so the stand-ins carry nothing.
namespace Welletec.Pilot.XpsRender.BarcodeLabels
{
    public interface IBarcodeLabelContent
    {
    }

    public class BarcodeLabelContent : IBarcodeLabelContent
    {
    }
}
