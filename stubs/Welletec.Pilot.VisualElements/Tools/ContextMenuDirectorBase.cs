// Stand-in for Welletec.Pilot.VisualElements' ContextMenuDirectorBase (the maker's library is not available):
// base of the program's context menu directors, which fill a menu for a target element.
using System.Windows;
using System.Windows.Controls;

namespace Welletec.Pilot.VisualElements.Tools
{
    public abstract class ContextMenuDirectorBase
    {
        /// <summary>
        /// A new menu filled by the director for the target; null when the director adds nothing.
        /// </summary>
        public ContextMenu Build(FrameworkElement target)
        {
            var menu = new ContextMenu();
            Construct(new ContextMenuBuilder(menu.Items), target);
            return menu.Items.Count > 0 ? menu : null;
        }

        protected abstract void Construct(IContextMenuBuilder contextMenu, FrameworkElement target);
    }
}
