// Stand-in for Welletec.Pilot.XpsRender's BarcodeLabelContent / IBarcodeLabelContent (the maker's
// library is not available): the text labels and barcode to put into a document.
namespace Welletec.Pilot.XpsRender.BarcodeLabels
{
    public interface IBarcodeLabelContent
    {
        TextLabelList TextLabels { get; }

        string Barcode { get; }
    }

    public class BarcodeLabelContent : IBarcodeLabelContent
    {
        public BarcodeLabelContent(TextLabelList textLabels, string barcode)
        {
            TextLabels = textLabels;
            Barcode = barcode;
        }

        public TextLabelList TextLabels { get; }

        public string Barcode { get; }
    }
}
