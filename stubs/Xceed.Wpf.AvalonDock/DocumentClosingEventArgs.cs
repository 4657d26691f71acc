// Stand-in for Xceed.Wpf.AvalonDock's DocumentClosingEventArgs and DocumentClosedEventArgs (the
// maker's library is not available): the document being closed, and whether closing is cancelled.
using System;
using System.ComponentModel;
using Xceed.Wpf.AvalonDock.Layout;

namespace Xceed.Wpf.AvalonDock
{
    public class DocumentClosingEventArgs : CancelEventArgs
    {
        public DocumentClosingEventArgs(LayoutDocument document)
        {
            Document = document;
        }

        public LayoutDocument Document { get; }
    }

    public class DocumentClosedEventArgs : EventArgs
    {
        public DocumentClosedEventArgs(LayoutDocument document)
        {
            Document = document;
        }

        public LayoutDocument Document { get; }
    }
}
