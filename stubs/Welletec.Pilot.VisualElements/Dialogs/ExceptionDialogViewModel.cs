// Stand-in for Welletec.Pilot.VisualElements' exception dialog view model (the maker's library is not
// available): holds what the error dialog shows.
using System.Windows.Media;

namespace Welletec.Pilot.VisualElements.Dialogs
{
    public class ExceptionDialogViewModel
    {
        public string Title { get; set; }

        public string Message { get; set; }

        public string Details { get; set; }

        public string ProcessName { get; set; }

        public ImageSource Icon { get; set; }

        public object AdditionalContent { get; set; }
    }
}
