// Stand-in for Welletec.Pilot.XpsRender's FolderDocumentStrategy (the maker's library is not
// available): marks a DocumentContext that shows a folder document (over blank XPS pages).
using Welletec.Pilot.XpsRender.TileRender;
using Welletec.Pilot.XpsRender.Tools;

namespace Welletec.Pilot.XpsRender.Folder
{
    public class FolderDocumentStrategy : IDocumentStrategy
    {
        public FolderDocumentStrategy(FolderDocument document)
        {
        }

        public DocumentKind DocumentKind => DocumentKind.Folder;
    }
}
