/*
 * Hosts the docking manager for the main window and wires it to the main view model. When a
 * non-null view model is assigned, it becomes the manager's DataContext, and a new DocumentTabHost
 * is built over the XAML pane group and passed to the view model. A custom automation peer gives a
 * fixed automation id and a help text that lists the tab titles.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using Welletec.Pilot.PilotPDF.Tabs;
using Xceed.Wpf.AvalonDock;

namespace Welletec.Pilot.PilotPDF.Tabs
{
    public partial class DocumentTabHostView
    {
        private DocumentTabHost _tabHost;
        public static readonly DependencyProperty ViewModelProperty =
            DependencyProperty.Register(nameof(ViewModel), typeof(MainViewModel), typeof(DocumentTabHostView),
                new PropertyMetadata(null, OnViewModelChanged));

        public DocumentTabHostView()
        {
            InitializeComponent();
        }

        public MainViewModel ViewModel
        {
            get { return (MainViewModel) GetValue(ViewModelProperty); }
            set { SetValue(ViewModelProperty, value); }
        }

        private static void OnViewModelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var view = (DocumentTabHostView) d;
            var viewModel = (MainViewModel) e.NewValue;
            // Setting the view model to null leaves the existing host and DataContext unchanged.
            if (viewModel == null) return;
            view.tabDockingManager.DataContext = viewModel;

            // Each non-null assignment builds a fresh host and replaces the reference in the
            // field.
            view._tabHost = new DocumentTabHost(view.layoutDocumentPaneGroup, view.tabDockingManager);
            viewModel.SetTabHost(view._tabHost);
        }

        protected override AutomationPeer OnCreateAutomationPeer()
        {
            return new TabHostAutomationPeer(this);
        }

        private string DescribeTabs()
        {
            // Before any view model has been assigned there is no host, so the description is
            // empty.
            if (_tabHost == null)
                return string.Empty;

            // Example: tabs "A" and "B" with A active give "Active: A\nTab: A\nTab: B". If no tab
            // is active or selected, the first line is just "Active: ".
            var descriptions = new List<string> {"Active: " + _tabHost.ActiveTabTitle};
            descriptions.AddRange(_tabHost.TabTitles.Select(title => "Tab: " + title));
            return string.Join("\n", descriptions);
        }

        private class TabHostAutomationPeer : UserControlAutomationPeer
        {
            public TabHostAutomationPeer(DocumentTabHostView owner) : base(owner)
            {
            }

            protected override string GetAutomationIdCore()
            {
                return "DocumentTabHost";
            }

            protected override string GetHelpTextCore()
            {
                return ((DocumentTabHostView) Owner).DescribeTabs();
            }
        }
    }
}
