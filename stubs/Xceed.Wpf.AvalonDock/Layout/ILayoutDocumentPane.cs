// Stand-in for Xceed.Wpf.AvalonDock's ILayoutDocumentPane (the maker's library is not available):
// marks the children a document pane group can hold.
namespace Xceed.Wpf.AvalonDock.Layout
{
    public interface ILayoutDocumentPane
    {
    }
}
