// Stand-in for Welletec.Pilot.XpsRender's XpsPreview (the maker's library is not available): the
// preview control. Plain stand-in: when its DataContext is an XpsPreviewModel it hands that model
// its page viewer, as the real view does once it has created it; renders nothing.
using System.Windows;
using System.Windows.Controls;

namespace Welletec.Pilot.XpsRender.Viewer
{
    public class XpsPreview : Control
    {
        private readonly DocumentViewerEx _documentViewer = new DocumentViewerEx();

        public XpsPreview()
        {
            DataContextChanged += OnDataContextChanged;
        }

        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is XpsPreviewModel model && model.XpsRenderViewModel != null)
                model.XpsRenderViewModel.DocumentViewer = _documentViewer;
        }
    }
}
