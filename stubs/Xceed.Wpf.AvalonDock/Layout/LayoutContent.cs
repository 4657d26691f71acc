// Stand-in for Xceed.Wpf.AvalonDock's LayoutContent (the maker's library is not available):
// a tab in the layout model with title, icon and content; activation and closing go through the
// layout root and its docking manager, without any docking UI.
using System.Linq;
using System.Windows.Markup;
using System.Windows.Media;

namespace Xceed.Wpf.AvalonDock.Layout
{
    [ContentProperty(nameof(Content))]
    public abstract class LayoutContent : LayoutElement
    {
        private bool _isActive;
        private bool _isSelected;

        public string Title { get; set; }

        public ImageSource IconSource { get; set; }

        public object Content { get; set; }

        public bool CanClose { get; set; } = true;

        public bool CanFloat { get; set; } = true;

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                if (_isSelected == value)
                    return;
                _isSelected = value;
                if (value && Parent is LayoutDocumentPane pane)
                {
                    foreach (var sibling in pane.Children.Where(c => c != this))
                        sibling.IsSelected = false;
                }
            }
        }

        public bool IsActive
        {
            get { return _isActive; }
            set
            {
                if (_isActive == value)
                    return;
                _isActive = value;
                if (value)
                    IsSelected = true;
                var root = Root;
                if (root == null)
                    return;
                if (value)
                    root.ActiveContent = this;
                else if (root.ActiveContent == this)
                    root.ActiveContent = null;
            }
        }

        /// <summary>
        /// Removes the content from its pane; a document in a managed layout is closed through the
        /// docking manager, which may cancel.
        /// </summary>
        public void Close()
        {
            var manager = Root?.Manager;
            if (manager != null && this is LayoutDocument document)
            {
                manager.CloseDocument(document);
                return;
            }
            RemoveFromParent();
        }

        /// <summary>
        /// Takes the content out of its pane first, so that nobody sees it active while it is
        /// still there, then clears the root's active content if it was this.
        /// </summary>
        internal void RemoveFromParent()
        {
            var root = Root;
            if (Parent is LayoutDocumentPane pane)
                pane.Children.Remove(this);
            Parent = null;
            _isSelected = false;
            if (!_isActive)
                return;
            _isActive = false;
            if (root != null && root.ActiveContent == this)
                root.ActiveContent = null;
        }
    }
}
