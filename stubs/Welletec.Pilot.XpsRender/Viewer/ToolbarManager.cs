// Stand-in for Welletec.Pilot.XpsRender's toolbar manager (the maker's library is not available):
// keeps the buttons the program adds to the preview's toolbar, which XpsPreview shows.
using System.Collections.ObjectModel;
using Welletec.Pilot.VisualElements.Tools;

namespace Welletec.Pilot.XpsRender.Viewer
{
    public class ToolbarManager
    {
        public ObservableCollection<ToolbarItem> Items { get; } = new ObservableCollection<ToolbarItem>();

        public void AddToolbarButton(ToolbarItem item, bool showCaption, bool isToggle)
        {
            item.ShowCaption = showCaption;
            Items.Add(item);
        }
    }
}
