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
    }
}
