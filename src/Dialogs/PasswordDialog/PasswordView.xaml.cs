using System.Windows;
using System.Windows.Controls;
using Welletec.Pilot.Theme.Controls;


namespace Welletec.Pilot.PilotPDF.Dialogs.PasswordDialog
{
    /// <summary>
    /// Interaction logic for PasswordView.xaml
    /// </summary>
    public partial class PasswordView : DialogWindow
    {
        public PasswordView()
        {
            InitializeComponent();

            // Focus is given to the password box only after the window has loaded, so typing can
            // start at once.
            Loaded += (s, e) =>
            {
                passwordBox.Focus();
            };
        }

        /// <summary>
        /// PasswordBox.Password cannot be bound, so each change is copied into the view model by
        /// hand.
        /// </summary>
        private void PasswordBox_OnPasswordChanged(object sender, RoutedEventArgs e)
        {
            if (DataContext is PasswordViewModel vm)
            {
                vm.Password = ((PasswordBox)sender).Password;
            }
        }

        /// <summary>
        /// The caller reads the password only on a true result.
        /// </summary>
        private void OkButton_OnClick(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
