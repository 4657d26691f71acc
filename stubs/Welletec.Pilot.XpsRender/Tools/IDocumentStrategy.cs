// Stand-in for Welletec.Pilot.XpsRender's IDocumentStrategy (the maker's library is not available):
// tells what kind of document a DocumentContext holds.
using Welletec.Pilot.XpsRender.TileRender;

namespace Welletec.Pilot.XpsRender.Tools
{
    public interface IDocumentStrategy
    {
        DocumentKind DocumentKind { get; }
    }
}
