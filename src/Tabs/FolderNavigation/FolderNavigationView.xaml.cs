/*
 * Code-behind for the folder tree panel. Setting ViewModel passes the value to the layout's
 * DataContext, the tree allows single selection only, and each selection change is handed to the
 * view model's Select.
 */
using Welletec.Pilot.VisualElements.Controls;
using Welletec.Pilot.XpsMerger.ViewModels;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Welletec.Pilot.PilotPDF.Tabs.FolderNavigation
{
    public partial class FolderNavigationView
    {
        public static readonly DependencyProperty ViewModelProperty =
            DependencyProperty.Register("ViewModel", typeof(object), typeof(FolderNavigationView),
                new PropertyMetadata(OnViewModelChanged));

        public FolderNavigationView()
        {
            InitializeComponent();
            // With single selection, FirstOrDefault in the selection handler returns the one
            // chosen node.
            folderTree.ascTreeView.SelectionMode = SelectionMode.Single;
        }

        public object ViewModel
        {
            get => GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
        }

        /// <summary>
        /// The value goes to the inner layout, not to this control's own DataContext.
        /// </summary>
        private static void OnViewModelChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            ((FolderNavigationView)sender).folderNavigationLayout.DataContext = e.NewValue;
        }

        private void FolderTree_OnSelectedNodesChanged(object sender, SelectedNodesChangedEventArgs e)
        {
            // The view model is read from the tree's DataContext; if that is not a
            // FolderNavigationViewModel, the event is ignored.
            var viewModel = folderTree.DataContext as FolderNavigationViewModel;
            if (!(sender is TreeViewControl treeView) || viewModel == null)
            {
                return;
            }

            var selectedNode = treeView.SelectedNodes.OfType<NodeBase>().FirstOrDefault();
            // An empty selection is ignored, so the view model keeps the previously selected node.
            if (selectedNode != null)
            {
                viewModel.Select(selectedNode);
            }
        }
    }
}
