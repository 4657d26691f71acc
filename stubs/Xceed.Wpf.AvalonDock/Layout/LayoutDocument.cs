// Stand-in for Xceed.Wpf.AvalonDock's LayoutDocument (the maker's library is not available):
// a document tab of the layout model.
namespace Xceed.Wpf.AvalonDock.Layout
{
    public class LayoutDocument : LayoutContent
    {
    }
}
