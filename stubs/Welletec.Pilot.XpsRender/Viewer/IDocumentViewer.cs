// Stand-in for Welletec.Pilot.XpsRender's IDocumentViewer (the maker's library is not available):
// the page viewer of a preview.
using System.Windows.Controls;

namespace Welletec.Pilot.XpsRender.Viewer
{
    public interface IDocumentViewer
    {
        ScrollViewer DocumentScrollViewer { get; }

        /// <summary>
        /// The shown page, counted from 1.
        /// </summary>
        int ViewPageNumber { get; set; }

        void GoToPage(int pageNumber);

        ViewState CaptureViewState();
    }
}
