using Welletec.Pilot.Theme.Controls;

namespace Welletec.Pilot.PilotPDF.Dialogs.UserNameSelectionDialog
{
    /// <summary>
    /// Interaction logic for UserNameSelectionView.xaml
    /// </summary>
    public partial class UserNameSelectionView : DialogWindow
    {
        /// <summary>
        /// Window for choosing the user name that remarks are recorded under.
        /// </summary>
        public UserNameSelectionView()
        {
            InitializeComponent();
        }
    }
}
