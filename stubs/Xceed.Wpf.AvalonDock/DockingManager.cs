// Stand-in for Xceed.Wpf.AvalonDock's DockingManager (the maker's library is not available): shows the
// document panes of its layout side by side, each as tabs (icon, title, close button) with a "+" button
// that raises OnPushAddButton; the selected tab and the active content follow each other. No docking,
// floating or splitting UI.
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Markup;
using Xceed.Wpf.AvalonDock.Layout;

namespace Xceed.Wpf.AvalonDock
{
    [ContentProperty(nameof(Layout))]
    public class DockingManager : ContentControl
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

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            ShowLayout();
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

        /// <summary>
        /// The panes of the layout's document pane group, side by side in one row; the layout is
        /// given in XAML, so it is shown once the manager is initialised.
        /// </summary>
        private void ShowLayout()
        {
            var group = _layout?.Descendents().OfType<LayoutDocumentPaneGroup>().FirstOrDefault();
            var panels = new FrameworkElementFactory(typeof(UniformGrid));
            panels.SetValue(UniformGrid.RowsProperty, 1);
            Content = group == null ? null : new PanesControl(this)
            {
                ItemsSource = group.Children,
                ItemsPanel = new ItemsPanelTemplate(panels)
            };
        }

        private FrameworkElement CreatePaneView(LayoutDocumentPane pane)
        {
            var add = new Button
            {
                Content = "+",
                Padding = new Thickness(6, 0, 6, 0),
                HorizontalAlignment = HorizontalAlignment.Right,
                VerticalAlignment = VerticalAlignment.Top
            };
            add.Click += (sender, e) => OnPushAddButton?.Invoke(this, new AddTabEventArgs(pane));

            var view = new Grid();
            view.Children.Add(new DocumentPaneControl { ItemsSource = pane.Children });
            view.Children.Add(add);
            return view;
        }

        private class PanesControl : ItemsControl
        {
            private readonly DockingManager _manager;

            public PanesControl(DockingManager manager)
            {
                _manager = manager;
            }

            protected override DependencyObject GetContainerForItemOverride()
            {
                return new ContentControl();
            }

            protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
            {
                ((ContentControl)element).Content = item is LayoutDocumentPane pane ? _manager.CreatePaneView(pane) : null;
            }
        }

        /// <summary>
        /// The tabs of one pane: a tab shows its content's Title and IconSource in the header and its
        /// Content in the body; choosing or clicking a tab activates its content, and a content
        /// selected from code selects its tab.
        /// </summary>
        private class DocumentPaneControl : TabControl
        {
            public DocumentPaneControl()
            {
                SelectionChanged += (sender, e) =>
                {
                    if (e.OriginalSource == this && SelectedItem is LayoutContent content)
                        content.IsActive = true;
                };
            }

            protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
            {
                base.PrepareContainerForItemOverride(element, item);
                var content = (LayoutContent)item;
                var tab = (TabItem)element;
                tab.Header = CreateHeader(content);
                tab.Content = content.Content;
                tab.SetBinding(TabItem.IsSelectedProperty,
                    new Binding(nameof(LayoutContent.IsSelected)) { Source = content, Mode = BindingMode.TwoWay });
                // A pane's selected tab need not be the active one: a click on it activates it.
                tab.PreviewMouseLeftButtonDown += (sender, e) => content.IsActive = true;
            }

            private static FrameworkElement CreateHeader(LayoutContent content)
            {
                var icon = new Image { Width = 16, Height = 16, Margin = new Thickness(0, 0, 4, 0) };
                icon.SetBinding(Image.SourceProperty, new Binding(nameof(LayoutContent.IconSource)) { Source = content });
                var title = new TextBlock { VerticalAlignment = VerticalAlignment.Center };
                title.SetBinding(TextBlock.TextProperty, new Binding(nameof(LayoutContent.Title)) { Source = content });
                var close = new Button { Content = "\u2715", Margin = new Thickness(6, 0, 0, 0), Padding = new Thickness(2, 0, 2, 0) };
                close.SetBinding(IsEnabledProperty, new Binding(nameof(LayoutContent.CanClose)) { Source = content });
                close.Click += (sender, e) => content.Close();

                var header = new StackPanel { Orientation = Orientation.Horizontal };
                header.Children.Add(icon);
                header.Children.Add(title);
                header.Children.Add(close);
                return header;
            }
        }
    }
}
