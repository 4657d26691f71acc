// Stand-in for Welletec.Pilot.XpsRender's PdfDocumentStrategy (the maker's library is not available):
// marks a DocumentContext that holds a PDF; the password it was opened with is for the renderer.
using Welletec.Pilot.XpsRender.TileRender;

namespace Welletec.Pilot.XpsRender.Tools
{
    public class PdfDocumentStrategy : IDocumentStrategy
    {
        public PdfDocumentStrategy(string password)
        {
        }

        public DocumentKind DocumentKind => DocumentKind.Pdf;
    }
}
