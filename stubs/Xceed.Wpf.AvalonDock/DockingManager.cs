// Stand-in for Xceed.Wpf.AvalonDock's DockingManager (the maker's library is not available):
// a plain Control holding the layout model; raises the add/close/active-content events but draws no
// docking UI.
using System;
using System.Windows.Controls;
using System.Windows.Markup;
using Xceed.Wpf.AvalonDock.Layout;

namespace Xceed.Wpf.AvalonDock
{
    [ContentProperty(nameof(Layout))]
    public class DockingManager : Control
    {
        private LayoutRoot _layout;
        private object _activeContent;

        public event EventHandler<AddTabEventArgs> OnPushAddButton;

        public event EventHandler<DocumentClosingEventArgs> DocumentClosing;

        public event EventHandler<DocumentClosedEventArgs> DocumentClosed;

        public event EventHandler ActiveContentChanged;

        public LayoutRoot Layout
        {
            get { return _layout; }
            set
            {
                if (_layout != null)
                    _layout.Manager = null;
                _layout = value;
                if (_layout != null)
                    _layout.Manager = this;
            }
        }

        public object ActiveContent
        {
            get { return _activeContent; }
            set
            {
                if (value is LayoutContent content && content.Root == _layout && _layout != null)
                {
                    content.IsActive = true;
                    return;
                }
                SetActiveContent(value);
            }
        }

        internal void OnLayoutActiveContentChanged()
        {
            SetActiveContent(_layout?.ActiveContent);
        }

        internal void CloseDocument(LayoutDocument document)
        {
            var closing = new DocumentClosingEventArgs(document);
            DocumentClosing?.Invoke(this, closing);
            if (closing.Cancel)
                return;
            document.RemoveFromParent();
            DocumentClosed?.Invoke(this, new DocumentClosedEventArgs(document));
        }

        private void SetActiveContent(object value)
        {
            if (Equals(_activeContent, value))
                return;
            _activeContent = value;
            ActiveContentChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
