// Stand-in for Xceed.Wpf.AvalonDock's AddTabEventArgs (the maker's library is not available):
// the pane whose "add tab" button was pushed.
using System;
using Xceed.Wpf.AvalonDock.Layout;

namespace Xceed.Wpf.AvalonDock
{
    public class AddTabEventArgs : EventArgs
    {
        public AddTabEventArgs(LayoutDocumentPane layoutDocumentPane)
        {
            LayoutDocumentPane = layoutDocumentPane;
        }

        public LayoutDocumentPane LayoutDocumentPane { get; }
    }
}
