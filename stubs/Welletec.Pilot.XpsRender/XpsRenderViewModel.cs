// Stand-in for Welletec.Pilot.XpsRender's XpsRenderViewModel (the maker's library is not available):
// the page view of a preview. Plain stand-in: renders nothing; Show raises OnDocumentLoaded and
// OnDocumentShown on the host's dispatcher so the host's follow-up code runs.
using System;
using System.Windows.Documents;
using System.Windows.Media;
using Welletec.Pilot.Common;
using Welletec.Pilot.VisualElements.Tools;
using Welletec.Pilot.XpsRender.Adorners;
using Welletec.Pilot.XpsRender.Annotations;
using Welletec.Pilot.XpsRender.Tools;
using Welletec.Pilot.XpsRender.Viewer;

namespace Welletec.Pilot.XpsRender
{
    public class XpsRenderViewModel : IPreviewModel
    {
        private readonly Func<IContextThreadDispatcher> _dispatcher;

        internal XpsRenderViewModel(Func<IContextThreadDispatcher> dispatcher)
        {
            _dispatcher = dispatcher;
        }

        public event EventHandler OnDocumentLoaded;

        public event EventHandler OnDocumentShown;

        public event EventHandler<MenuOpenedEventArgs> OnMenuCreated;

        public event EventHandler ViewPageChanged;

        public AnnotationViewModel AnnotationViewModel { get; set; }

        public ToolbarManager ToolbarManager { get; } = new ToolbarManager();

        /// <summary>
        /// Set by the preview control once it has made its viewer; null until then.
        /// </summary>
        public IDocumentViewer DocumentViewer { get; set; }

        public void Show(DocumentContext context, RenderMode renderMode)
        {
            Raise(() =>
            {
                OnDocumentLoaded?.Invoke(this, EventArgs.Empty);
                OnDocumentShown?.Invoke(this, EventArgs.Empty);
            });
        }

        public void HideBlockingProgress()
        {
        }

        public void PresetViewState(ViewState viewState)
        {
        }

        /// <summary>
        /// Shows the bookmarks of the given source document (plain: there is no bookmarks panel).
        /// </summary>
        public void ShowBookmarks(string filePath)
        {
        }

        public AdornerLayer GetAdornerLayer(AdornerLayerType layerType)
        {
            return DocumentViewer is Visual visual ? AdornerLayer.GetAdornerLayer(visual) : null;
        }

        private void Raise(Action action)
        {
            var dispatcher = _dispatcher();
            if (dispatcher != null)
                dispatcher.BeginInvoke(action);
            else
                action();
        }
    }
}
