// Stand-in for Welletec.Pilot.VisualElements' MenuOpenedEventArgs (the maker's library is not available):
// carries the builder of the context menu being opened.
using System;

namespace Welletec.Pilot.VisualElements.Tools
{
    public class MenuOpenedEventArgs : EventArgs
    {
        public MenuOpenedEventArgs(IContextMenuBuilder contextMenuBuilder)
        {
            ContextMenuBuilder = contextMenuBuilder;
        }

        public IContextMenuBuilder ContextMenuBuilder { get; }
    }
}
