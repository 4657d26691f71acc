using Welletec.Pilot.Theme.Controls;

namespace Welletec.Pilot.PilotPDF.Licensing
{
    public partial class LicenseServerView : DialogWindow
    {
        public LicenseServerView()
        {
            InitializeComponent();
            // OK only saves; the window closes with a true result once the servers are saved.
            DataContextChanged += (sender, args) =>
            {
                if (args.NewValue is LicenseServerViewModel viewModel)
                    viewModel.Saved += (o, e) => DialogResult = true;
            };
        }
    }
}
