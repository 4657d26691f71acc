// Stand-in for Welletec.Pilot.XpsRender's TileRender.DocumentKind (the maker's library is not
// available): the kinds of document the renderer tells apart.
namespace Welletec.Pilot.XpsRender.TileRender
{
    public enum DocumentKind
    {
        Xps,
        Pdf,
        Folder
    }
}
