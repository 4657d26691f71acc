// Stand-in for Welletec.Pilot.Common.Pdf's PdfAConstructor (the maker's PDF library is not
// available): making a PDF from an image belongs to the renderer, which is a plain stand-in; nothing
// is written.
namespace Welletec.Pilot.Common.Pdf
{
    public class PdfAConstructor
    {
        public void CreatePdfFromImage(string pdfFilePath, string imageFilePath)
        {
        }
    }
}
