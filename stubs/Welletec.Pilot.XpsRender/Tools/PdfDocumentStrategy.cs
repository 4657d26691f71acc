// Stand-in for Welletec.Pilot.XpsRender's PdfDocumentStrategy (the maker's library is not available):
// marks a DocumentContext that holds a PDF and keeps the password it was opened with.
using Welletec.Pilot.XpsRender.TileRender;

namespace Welletec.Pilot.XpsRender.Tools
{
    public class PdfDocumentStrategy : IDocumentStrategy
    {
        public PdfDocumentStrategy(string password)
        {
            Password = password;
        }

        public string Password { get; }

        public DocumentKind DocumentKind => DocumentKind.Pdf;
    }
}
