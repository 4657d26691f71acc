namespace Welletec.Pilot.PilotPDF
{
    using Welletec.Pilot.Theme.Controls;
    using Welletec.Pilot.VisualElements;

    public partial class SettingsDialogView : DialogWindow
    {
        /// <summary>
        /// The view sets no DataContext itself; the owner must assign a SettingsDialogViewModel
        /// before showing it.
        /// </summary>
        public SettingsDialogView()
        {
            this.InitializeComponent();
            // OK only saves; the window closes with a true result once the settings are saved.
            this.DataContextChanged += (sender, args) =>
            {
                if (args.NewValue is SettingsDialogViewModel viewModel)
                    viewModel.Saved += (o, e) => this.DialogResult = true;
            };
        }
    }
}
