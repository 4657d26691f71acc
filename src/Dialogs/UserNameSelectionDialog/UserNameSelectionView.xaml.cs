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
            // OK only stores the name; the window closes with a true result once it is stored.
            DataContextChanged += (sender, args) =>
            {
                if (args.NewValue is UserNameSelectionViewModel viewModel)
                    viewModel.Saved += (o, e) => DialogResult = true;
            };
        }
    }
}
