// Stand-in for Welletec.Pilot.VisualElements' UpdateServerSettingsDialogView (the maker's library is not
// available): plain, a DialogWindow without the library's proxy form; ViewModel becomes its DataContext.
using Welletec.Pilot.Theme.Controls;

namespace Welletec.Pilot.VisualElements
{
    public class UpdateServerSettingsDialogView : DialogWindow
    {
        private UpdateServerSettingsDialogViewModel _viewModel;

        public UpdateServerSettingsDialogViewModel ViewModel
        {
            get => _viewModel;
            set
            {
                _viewModel = value;
                DataContext = value;
            }
        }
    }
}
