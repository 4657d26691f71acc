// Stand-in for Welletec.Pilot.XpsRender's DocumentViewerEx (the maker's library is not available):
// the renderer's page viewer control. Plain stand-in: keeps the page number, renders nothing.
using System.Windows.Controls;

namespace Welletec.Pilot.XpsRender.Viewer
{
    public class DocumentViewerEx : Control, IDocumentViewer
    {
        public ScrollViewer DocumentScrollViewer { get; } = new ScrollViewer();

        public int ViewPageNumber { get; set; } = 1;

        public void GoToPage(int pageNumber)
        {
            ViewPageNumber = pageNumber;
        }

        public ViewState CaptureViewState()
        {
            return new ViewState();
        }
    }
}
