// Stand-in for Welletec.Pilot.VisualElements' TreeViewControl (the maker's library is not available):
// a WPF TreeView that shows RootNode as its top item, keeps SelectedNodes and SelectedNode in step with
// its selected item, raises SelectedNodesChanged, and asks ContextMenuDirector for its context menu.
// The maker's control wraps a multi-select tree (ascTreeView); here the control is that tree itself,
// and it selects one node whatever SelectionMode says.
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using Welletec.Pilot.VisualElements.Tools;

namespace Welletec.Pilot.VisualElements.Controls
{
    public class TreeViewControl : TreeView
    {
        public static readonly DependencyProperty RootNodeProperty =
            DependencyProperty.Register(nameof(RootNode), typeof(object), typeof(TreeViewControl),
                new PropertyMetadata(null, (d, e) => ((TreeViewControl)d).ItemsSource = e.NewValue == null ? null : new[] { e.NewValue }));

        public static readonly DependencyProperty SelectedNodeProperty =
            DependencyProperty.Register(nameof(SelectedNode), typeof(object), typeof(TreeViewControl),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                    (d, e) => ((TreeViewControl)d).Select(e.NewValue)));

        public event EventHandler<SelectedNodesChangedEventArgs> SelectedNodesChanged;

        public TreeViewControl ascTreeView => this;

        public SelectionMode SelectionMode { get; set; }

        public object RootNode
        {
            get => GetValue(RootNodeProperty);
            set => SetValue(RootNodeProperty, value);
        }

        public object SelectedNode
        {
            get => GetValue(SelectedNodeProperty);
            set => SetValue(SelectedNodeProperty, value);
        }

        public ContextMenuDirectorBase ContextMenuDirector { get; set; }

        public ObservableCollection<object> SelectedNodes { get; } = new ObservableCollection<object>();

        protected override void OnSelectedItemChanged(RoutedPropertyChangedEventArgs<object> e)
        {
            base.OnSelectedItemChanged(e);
            SelectedNodes.Clear();
            if (e.NewValue != null)
            {
                SelectedNodes.Add(e.NewValue);
            }

            SelectedNode = e.NewValue;
            SelectedNodesChanged?.Invoke(this, new SelectedNodesChangedEventArgs());
        }

        protected override void OnContextMenuOpening(ContextMenuEventArgs e)
        {
            ContextMenu = ContextMenuDirector?.Build(this);
            if (ContextMenu == null)
            {
                e.Handled = true;
            }

            base.OnContextMenuOpening(e);
        }

        /// <summary>
        /// Selects the item of a node set from outside, among the items the tree has generated.
        /// </summary>
        private void Select(object node)
        {
            if (node != null && !ReferenceEquals(node, SelectedItem))
            {
                var item = FindItem(this, node);
                if (item != null)
                {
                    item.IsSelected = true;
                }
            }
        }

        private static TreeViewItem FindItem(ItemsControl parent, object node)
        {
            if (parent.ItemContainerGenerator.ContainerFromItem(node) is TreeViewItem item)
            {
                return item;
            }

            foreach (var child in parent.Items)
            {
                if (parent.ItemContainerGenerator.ContainerFromItem(child) is TreeViewItem childItem)
                {
                    var found = FindItem(childItem, node);
                    if (found != null)
                    {
                        return found;
                    }
                }
            }

            return null;
        }
    }
}
