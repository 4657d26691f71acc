// Stand-in for Welletec.Pilot.VisualElements' ExceptionDialog (the maker's library is not available):
// plain, a WPF Window without the library's layout; its DataContext is the ExceptionDialogViewModel.
using System.Windows;

namespace Welletec.Pilot.VisualElements.Dialogs
{
    public class ExceptionDialog : Window
    {
    }
}
