// Stand-in for Xceed.Wpf.AvalonDock's LayoutContent (the maker's library is not available):
// a tab in the layout model with title, icon and content, announcing the changes its tab shows;
// activation and closing go through the layout root and its docking manager.
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Markup;
using System.Windows.Media;

namespace Xceed.Wpf.AvalonDock.Layout
{
    [ContentProperty(nameof(Content))]
    public abstract class LayoutContent : LayoutElement, INotifyPropertyChanged
    {
        private bool _isActive;
        private bool _isSelected;
        private string _title;
        private ImageSource _iconSource;
        private bool _canClose = true;

        public event PropertyChangedEventHandler PropertyChanged;

        public string Title
        {
            get { return _title; }
            set { _title = value; OnPropertyChanged(); }
        }

        public ImageSource IconSource
        {
            get { return _iconSource; }
            set { _iconSource = value; OnPropertyChanged(); }
        }

        public object Content { get; set; }

        public bool CanClose
        {
            get { return _canClose; }
            set { _canClose = value; OnPropertyChanged(); }
        }

        public bool CanFloat { get; set; } = true;

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                if (_isSelected == value)
                    return;
                _isSelected = value;
                OnPropertyChanged();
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
        /// still there; if it was the active one, the tab that takes its place in the pane (or the
        /// pane's last) becomes active, and with none left the root has no active content.
        /// </summary>
        internal void RemoveFromParent()
        {
            var root = Root;
            var pane = Parent as LayoutDocumentPane;
            var index = pane?.Children.IndexOf(this) ?? -1;
            pane?.Children.Remove(this);
            Parent = null;
            _isSelected = false;
            if (!_isActive)
                return;
            _isActive = false;
            var next = pane?.Children.ElementAtOrDefault(index) ?? pane?.Children.LastOrDefault();
            if (next != null)
                next.IsActive = true;
            else if (root != null && root.ActiveContent == this)
                root.ActiveContent = null;
        }

        private void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
