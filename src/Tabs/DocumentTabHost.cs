/*
 * Tracks the document tabs of an AvalonDock docking manager and keeps the tab list, the active tab
 * and the close and float permissions in sync with the layout. The constructor subscribes to the
 * pane group, to each document pane in it and to the manager's closing, closed and active-content
 * events. Every query walks the current layout tree rather than a cached list. Closing a tab, or
 * checking whether all tabs may close, first asks the tab's document to save its changes. When
 * only one tab is left in the document panes, its close and float buttons are turned off.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Threading;
using Welletec.Pilot.VisualElements;
using Welletec.Pilot.VisualElements.Tools;
using Xceed.Wpf.AvalonDock;
using Xceed.Wpf.AvalonDock.Layout;

namespace Welletec.Pilot.PilotPDF.Tabs
{
    internal class DocumentTabHost : IDocumentTabHost, IDisposable
    {
        private readonly LayoutDocumentPaneGroup _layoutDocumentPaneGroup;
        private readonly DockingManager _dockingManager;
        /// <summary>
        /// Snapshot of the group's children, kept so the handler can be unsubscribed from exactly
        /// the panes it was subscribed to, even after the group's children change.
        /// </summary>
        private List<ILayoutDocumentPane> _documentPanes;
        private bool _isDisposed;

        /// <summary>
        /// Forwards subscriptions straight to the docking manager's add-button event, so this host
        /// keeps no handler list of its own.
        /// </summary>
        public event EventHandler<AddTabEventArgs> AddNewTabEvent
        {
            add { _dockingManager.OnPushAddButton += value; }
            remove { _dockingManager.OnPushAddButton -= value; }
        }

        /// <summary>
        /// Raised when the manager's active content changes, and again after each tab is closed.
        /// </summary>
        public event EventHandler ActiveDocumentChanged;

        public DocumentTabHost(LayoutDocumentPaneGroup layoutDocumentPaneGroup, DockingManager dockingManager)
        {
            _layoutDocumentPaneGroup = layoutDocumentPaneGroup;
            _dockingManager = dockingManager;

            _documentPanes = _layoutDocumentPaneGroup.Children.ToList();
            SubscribeToChangesInDocumentPanes();

            // The group and the manager keep references to this host through these handlers.
            _layoutDocumentPaneGroup.ChildrenCollectionChanged += OnLayoutDocumentPaneGroupChanged;
            dockingManager.DocumentClosing += OnDocumentClosing;
            dockingManager.DocumentClosed += OnDocumentClosed;
            dockingManager.ActiveContentChanged += OnActiveContentChanged;
        }

        /// <summary>
        /// Counts every document tab anywhere in the layout tree, not only the tabs in the main
        /// pane.
        /// </summary>
        public int TabsCount => GetLayoutDocuments().Count();

        public DocumentTabViewModel ActiveDocument
        {
            get
            {
                // If no tab is active, falls back to the first tab; with no tabs at all the result
                // is null.
                var active = GetLayoutDocuments().FirstOrDefault(d => d.IsActive);
                return active == null ? GetLayoutDocuments().FirstOrDefault()?.Document : active.Document;
            }
        }

        public IEnumerable<DocumentTabViewModel> Documents
        {
            get { return GetLayoutDocuments().Select(tab => tab.Document).ToList(); }
        }

        public IReadOnlyList<string> TabTitles
        {
            get { return GetLayoutDocuments().Select(tab => tab.Title).ToList(); }
        }

        public string ActiveTabTitle
        {
            get
            {
                // Falls back from the active tab to the selected tab, and returns null when
                // neither exists.
                var activeTab = GetLayoutDocuments().FirstOrDefault(tab => tab.IsActive) ??
                                GetLayoutDocuments().FirstOrDefault(tab => tab.IsSelected);
                return activeTab == null ? null : activeTab.Title;
            }
        }

        public DocumentLayoutDocument AddTab(DocumentTabViewModel document, LayoutDocumentPane documentPane)
        {
            // New tabs cannot be added after Dispose has released the existing ones.
            if (_isDisposed)
                throw new ObjectDisposedException(typeof (DocumentTabHost).Name);

            var view = new DocumentTabView { ViewModel = document };
            var tab = new DocumentLayoutDocument(view, document);
            documentPane.Children.Add(tab);
            // Activation and the layout refresh are handed to the pane's dispatcher instead of
            // being run inline, so they happen after the new child has been added.
            documentPane.Dispatcher.RunAsync(() =>
            {
                tab.IsActive = true;
                _dockingManager.UpdateLayout();
            }, DispatcherPriority.Normal);

            return tab;
        }

        public void Activate(DocumentTabViewModel document)
        {
            // Does nothing when no tab holds the given view model.
            var tab = GetLayoutDocuments().FirstOrDefault(t => t.Document == document);
            if (tab != null)
                tab.IsActive = true;
        }

        public LayoutDocumentPane GetMainDocumentPane()
        {
            // Throws if the group has no children, or if its first child is not a
            // LayoutDocumentPane.
            return (LayoutDocumentPane)_layoutDocumentPaneGroup.Children.First();
        }

        public LayoutDocumentPane GetActiveDocumentPane()
        {
            // A tab whose parent is not a LayoutDocumentPane, or the case with no active tab,
            // falls back to the main pane.
            return GetLayoutDocuments().FirstOrDefault(d => d.IsActive)?.Parent as LayoutDocumentPane ?? GetMainDocumentPane();
        }

        public LayoutDocumentPane GetOrCreateNeighbourPane()
        {
            var activePane = GetActiveDocumentPane();
            // Returns the first document pane that is not the active one; with panes P1 (active)
            // and P2, this gives P2.
            var nextPane = _layoutDocumentPaneGroup.Children.OfType<LayoutDocumentPane>().FirstOrDefault(pane => pane != activePane);
            if (nextPane != null)
                return nextPane;

            // Adding a pane raises the group's children-changed handler, which subscribes to the
            // new pane.
            nextPane = new LayoutDocumentPane();
            _layoutDocumentPaneGroup.Children.Add(nextPane);
            return nextPane;
        }

        public void CloseActiveTab()
        {
            var tabs = GetLayoutDocuments().ToList();
            // The last remaining tab is never closed here: with one tab, activeTab stays null and
            // the method returns. With three tabs and none active, nothing is closed either.
            LayoutContent activeTab = tabs.Count <= 1 ? null : tabs.FirstOrDefault(t => t.IsActive);
            if (activeTab == null)
                return;
            activeTab.Close();
        }

        public bool CanCloseAllTabs()
        {
            // All stops at the first tab whose save check returns false. Each tab is made active
            // before its check, so the tab being asked about is the one on screen.
            return GetLayoutDocuments().ToList()
                .All(tab =>
                    {
                        _dockingManager.ActiveContent = tab;
                        return tab.Document.CheckToSaveChanges() != false;
                    });
        }

        public void Dispose()
        {
            // Snapshot first, because Detach may change the layout while it is being walked.
            foreach (var document in GetLayoutDocuments().ToList())
            {
                document.Detach();
                document.Document.Release();
            }
            _isDisposed = true;
        }

        private IEnumerable<DocumentLayoutDocument> GetLayoutDocuments()
        {
            // Finds only DocumentLayoutDocument items, so other layout content is ignored by every
            // query in this class.
            return _dockingManager.Layout.Descendents().OfType<DocumentLayoutDocument>();
        }

        private void OnDocumentClosing(object sender, DocumentClosingEventArgs e)
        {
            // Content that is not a DocumentLayoutDocument closes without a save check. Otherwise
            // the closing tab is made active before the save check.
            var document = e.Document as DocumentLayoutDocument;
            if (document == null)
                return;

            ((DockingManager) sender).ActiveContent = e.Document;
            // Only an explicit false cancels the close; any other result lets it proceed.
            if (document.Document.CheckToSaveChanges() == false)
                e.Cancel = true;
        }

        private void OnDocumentClosed(object sender, DocumentClosedEventArgs e)
        {
            var document = e.Document as DocumentLayoutDocument;
            if (document != null)
            {
                document.Detach();
                document.Document.Release();
            }
            // Cuts the closed element off from its content and parent after the document is
            // released.
            e.Document.Content = null;
            e.Document.Parent = null;
            // Closing can change which tab is active, so listeners are told even if the manager
            // raises no active-content change.
            OnActiveContentChanged(sender, EventArgs.Empty);
        }

        private void OnActiveContentChanged(object sender, EventArgs e)
        {
            ActiveDocumentChanged?.Invoke(this, EventArgs.Empty);
        }

        private void OnLayoutDocumentPaneGroupChanged(object sender, EventArgs e)
        {
            // Unsubscribing from the old snapshot before resubscribing keeps each pane from
            // getting the handler twice.
            UnsubscribeFromChangesInDocumentPanes();
            _documentPanes = _layoutDocumentPaneGroup.Children.ToList();
            SubscribeToChangesInDocumentPanes();
            UpdateCloseAndFloatTabs();
        }

        private void OnDocumentPaneChildrenCollectionChanged(object sender, EventArgs e)
        {
            UpdateCloseAndFloatTabs();
        }

        /// <summary>
        /// Если окно со вкладкой одно то кнопка закрытия отключается, в остальных случаях включается
        /// </summary>
        private void UpdateCloseAndFloatTabs()
        {
            var tabsInDocPanes = GetTabsInDocumentPane();

            // Example: tabs A and B in panes means both can close and float. After B closes, only
            // A is left, so A is locked. With zero tabs in panes, every tab in the layout is
            // enabled.
            if (tabsInDocPanes.Count == 1)
            {
                SetFloatingAndClosing(tabsInDocPanes.First(), false);
            }
            else
            {
                GetLayoutDocuments().ToList().ForEach(tab => SetFloatingAndClosing(tab, true));
            }
        }

        private List<DocumentLayoutDocument> GetTabsInDocumentPane()
        {
            // The exact type check leaves out tabs whose parent is any other container, including
            // types derived from LayoutDocumentPane.
            return GetLayoutDocuments()
                .Where(tab => tab.Parent != null && tab.Parent.GetType() == typeof (LayoutDocumentPane))
                .ToList();
        }

        /// <summary>
        /// Устанавливает свойства закрытия и плавающего окна
        /// </summary>
        private static void SetFloatingAndClosing(LayoutContent tab, bool enable)
        {
            // Close and float are always switched together to the same value.
            tab.CanClose = tab.CanFloat = enable;
        }

        private void SubscribeToChangesInDocumentPanes()
        {
            foreach (var pane in _documentPanes.OfType<LayoutDocumentPane>())
                pane.ChildrenCollectionChanged += OnDocumentPaneChildrenCollectionChanged;
        }

        private void UnsubscribeFromChangesInDocumentPanes()
        {
            foreach (var pane in _documentPanes.OfType<LayoutDocumentPane>())
                pane.ChildrenCollectionChanged -= OnDocumentPaneChildrenCollectionChanged;
        }
    }
}
