// Stand-in for Xceed.Wpf.AvalonDock's LayoutDocumentPaneGroup (the maker's library is not available):
// holds document panes in a real collection.
using System.Windows.Markup;

namespace Xceed.Wpf.AvalonDock.Layout
{
    [ContentProperty(nameof(Children))]
    public class LayoutDocumentPaneGroup : LayoutGroup<ILayoutDocumentPane>
    {
    }
}
