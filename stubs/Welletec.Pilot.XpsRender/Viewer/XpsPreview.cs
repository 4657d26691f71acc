// Stand-in for Welletec.Pilot.XpsRender's XpsPreview (the maker's library is not available): the
// preview control. When its DataContext is an XpsPreviewModel it hands that model its page viewer, as
// the real view does once it has created it, and shows the model's toolbar buttons (bound to their
// commands, with each command's caption and hint) above the page area, which renders nothing.
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using Microsoft.Practices.Prism.Commands;
using Welletec.Pilot.VisualElements.Tools;

namespace Welletec.Pilot.XpsRender.Viewer
{
    public class XpsPreview : UserControl
    {
        private readonly DocumentViewerEx _documentViewer = new DocumentViewerEx();
        private readonly ToolBar _toolBar = new ToolBar();
        private ToolbarManager _toolbarManager;

        public XpsPreview()
        {
            var layout = new DockPanel();
            DockPanel.SetDock(_toolBar, Dock.Top);
            layout.Children.Add(_toolBar);
            layout.Children.Add(_documentViewer);
            Content = layout;
            DataContextChanged += OnDataContextChanged;
        }

        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (_toolbarManager != null)
                _toolbarManager.Items.CollectionChanged -= OnToolbarItemsChanged;
            _toolbarManager = (e.NewValue as XpsPreviewModel)?.XpsRenderViewModel?.ToolbarManager;
            ShowToolbarItems();
            if (_toolbarManager == null)
                return;
            _toolbarManager.Items.CollectionChanged += OnToolbarItemsChanged;
            ((XpsPreviewModel)e.NewValue).XpsRenderViewModel.DocumentViewer = _documentViewer;
        }

        private void OnToolbarItemsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            ShowToolbarItems();
        }

        private void ShowToolbarItems()
        {
            _toolBar.Items.Clear();
            if (_toolbarManager == null)
                return;
            foreach (var item in _toolbarManager.Items)
            {
                var command = item.Command as DelegateCommand;
                var button = new Button { Command = item.Command, Content = item.ShowCaption ? command?.Caption : null, ToolTip = command?.Hint };
                AutomationProperties.SetAutomationId(button, item.AutomationId ?? string.Empty);
                _toolBar.Items.Add(button);
            }
        }
    }
}
