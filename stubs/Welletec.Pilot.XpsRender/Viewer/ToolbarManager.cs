// Stand-in for Welletec.Pilot.XpsRender's toolbar manager (the maker's library is not available):
// the preview toolbar. Plain stand-in.
using Welletec.Pilot.VisualElements.Tools;

namespace Welletec.Pilot.XpsRender.Viewer
{
    public class ToolbarManager
    {
        public void AddToolbarButton(ToolbarItem item, bool showCaption, bool isToggle)
        {
        }
    }
}
