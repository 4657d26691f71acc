/*
 * Wraps a document tab view as an AvalonDock layout document whose title and icon follow the tab's
 * view model. The constructor subscribes to DocumentChanged, each change refreshes the title and
 * icon, and Detach drops that subscription.
 */
using System;
using System.Windows;
using Welletec.Pilot.PilotPDF.Properties;
using Welletec.Pilot.VisualElements.Tools;
using Xceed.Wpf.AvalonDock.Layout;

namespace Welletec.Pilot.PilotPDF.Tabs
{
    internal class DocumentLayoutDocument : LayoutDocument
    {
        public DocumentLayoutDocument(DocumentTabView view, DocumentTabViewModel document)
        {
            Content = view;
            Document = document;
            Document.DocumentChanged += OnDocumentChanged;
            UpdateTitle();
        }

        public DocumentTabViewModel Document { get; }

        public void Detach()
        {
            Document.DocumentChanged -= OnDocumentChanged;
        }

        private void OnDocumentChanged(object sender, EventArgs e)
        {
            UpdateTitle();
        }

        private void UpdateTitle()
        {
            // Changes may arrive on another thread; in that case the update is re-queued on this
            // element's dispatcher, and the current call returns without touching any properties.
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.RunAsync(UpdateTitle);
                return;
            }
            Title = String.IsNullOrEmpty(Document.Title) ? Resources.EmptyDocumentTabTitle : Document.Title;
            IconSource = Document.Icon;
        }

        public override string ToString()
        {
            return Title;
        }
    }
}
