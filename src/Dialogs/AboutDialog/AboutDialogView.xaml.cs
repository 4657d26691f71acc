/*
 * Code-behind for the about dialog window that only loads its XAML layout.
 */
using Welletec.Pilot.Theme.Controls;

namespace Welletec.Pilot.PilotPDF.Dialogs.AboutDialog
{
    /// <summary>
    /// Interaction logic for AboutDialogView.xaml
    /// </summary>
    public partial class AboutDialogView : DialogWindow
    {
        public AboutDialogView()
        {
            InitializeComponent();
        }
    }
}
