// Stand-in for Xceed.Wpf.AvalonDock's LayoutDocumentPane (the maker's library is not available):
// holds the documents (tabs) of one pane in a real collection.
using System.Windows.Markup;

namespace Xceed.Wpf.AvalonDock.Layout
{
    [ContentProperty(nameof(Children))]
    public class LayoutDocumentPane : LayoutGroup<LayoutContent>, ILayoutDocumentPane
    {
    }
}
