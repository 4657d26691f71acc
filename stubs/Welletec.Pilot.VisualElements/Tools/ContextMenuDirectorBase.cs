// Stand-in for Welletec.Pilot.VisualElements' ContextMenuDirectorBase (the maker's library is not available):
// base of the program's context menu directors, which fill a menu for a target element.
using System.Windows;

namespace Welletec.Pilot.VisualElements.Tools
{
    public abstract class ContextMenuDirectorBase
    {
        protected abstract void Construct(IContextMenuBuilder contextMenu, FrameworkElement target);
    }
}
