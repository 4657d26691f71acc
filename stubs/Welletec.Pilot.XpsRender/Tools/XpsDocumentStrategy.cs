// Stand-in for Welletec.Pilot.XpsRender's XpsDocumentStrategy (the maker's library is not available):
// marks a DocumentContext that holds an XPS package.
using Welletec.Pilot.XpsRender.TileRender;

namespace Welletec.Pilot.XpsRender.Tools
{
    public class XpsDocumentStrategy : IDocumentStrategy
    {
        public DocumentKind DocumentKind => DocumentKind.Xps;
    }
}
