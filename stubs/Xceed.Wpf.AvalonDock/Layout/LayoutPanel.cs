// Stand-in for Xceed.Wpf.AvalonDock's LayoutPanel (the maker's library is not available):
// a layout group of panes and pane groups; no splitting UI.
using System.Windows.Markup;

namespace Xceed.Wpf.AvalonDock.Layout
{
    [ContentProperty(nameof(Children))]
    public class LayoutPanel : LayoutGroup<LayoutElement>
    {
    }
}
