using System.Windows;
using Welletec.Pilot.Theme.Controls;

namespace Welletec.Pilot.PilotPDF.Dialogs.CompareDocumentsDialog
{
    /// <summary>
    /// Interaction logic for CompareDocumentsView.xaml
    /// </summary>
    public partial class CompareDocumentsView : DialogWindow
    {
        /// <summary>
        /// Dialog for picking two documents and a comparison mode.
        /// </summary>
        public CompareDocumentsView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The caller applies the mode and opens the documents only on a true result.
        /// </summary>
        private void OkButton_OnClick(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
