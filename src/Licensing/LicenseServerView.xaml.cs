using Welletec.Pilot.Theme.Controls;

namespace Welletec.Pilot.PilotPDF.Licensing
{
    public partial class LicenseServerView : DialogWindow
    {
        public LicenseServerView()
        {
            InitializeComponent();
        }
    }
}
