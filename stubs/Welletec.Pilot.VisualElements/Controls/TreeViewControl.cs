// Stand-in for Welletec.Pilot.VisualElements' TreeViewControl (the maker's library is not available):
// a WPF TreeView that keeps SelectedNodes in step with its selected item and raises
// SelectedNodesChanged. The maker's control wraps a multi-select tree (ascTreeView); here the
// control is that tree itself, and it selects one node whatever SelectionMode says.
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

namespace Welletec.Pilot.VisualElements.Controls
{
    public class TreeViewControl : TreeView
    {
        public static readonly DependencyProperty SelectionModeProperty =
            DependencyProperty.Register(nameof(SelectionMode), typeof(SelectionMode), typeof(TreeViewControl),
                new PropertyMetadata(SelectionMode.Single));

        public event EventHandler<SelectedNodesChangedEventArgs> SelectedNodesChanged;

        public TreeViewControl ascTreeView => this;

        public SelectionMode SelectionMode
        {
            get => (SelectionMode)GetValue(SelectionModeProperty);
            set => SetValue(SelectionModeProperty, value);
        }

        public ObservableCollection<object> SelectedNodes { get; } = new ObservableCollection<object>();

        protected override void OnSelectedItemChanged(RoutedPropertyChangedEventArgs<object> e)
        {
            base.OnSelectedItemChanged(e);
            SelectedNodes.Clear();
            if (e.NewValue != null)
            {
                SelectedNodes.Add(e.NewValue);
            }

            SelectedNodesChanged?.Invoke(this, new SelectedNodesChangedEventArgs());
        }
    }
}
