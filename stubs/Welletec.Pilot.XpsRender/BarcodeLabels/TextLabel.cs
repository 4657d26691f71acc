// Stand-in for the text label of Welletec.Pilot.XpsRender's barcode/label layer (the maker's library
// is not available): a text placed on a page.
namespace Welletec.Pilot.XpsRender.BarcodeLabels
{
    public class TextLabel
    {
        public string Text { get; set; }

        public int PageNumber { get; set; }

        public double X { get; set; }

        public double Y { get; set; }
    }
}
