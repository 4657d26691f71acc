using System.Windows;
using System.Windows.Input;
using Welletec.Pilot.Theme.Tools;

namespace Welletec.Pilot.PilotPDF.Licensing
{
    public static class LicenseDialogs
    {
        /// <summary>
        /// Shows the "No license" window. Returns true if the window was closed with a positive result,
        /// which happens in particular once a license has been obtained.
        /// </summary>
        public static bool ShowNoLicense(IApplicationSettingsProvider settingsProvider, LicenseResult failure, bool isStartup, Window owner)
        {
            var view = new NoLicenseView();
            // The settings callback uses this window as owner so the server editor opens above it.
            var viewModel = new NoLicenseViewModel(settingsProvider, failure, isStartup, () => ShowLicenseServerSettings(settingsProvider, view));
            viewModel.Licensed += (sender, args) =>
            {
                // Licensed may fire after the window has closed; setting DialogResult on a closed
                // window throws, hence the check.
                if (view.IsVisible)
                    view.DialogResult = true;
            };

            view.DataContext = viewModel;
            if (owner != null)
                view.SetParentWindow(owner);

            // A null DialogResult, as from closing the window, counts as false.
            return view.ShowDialog() == true;
        }

        /// <summary>
        /// License server editor. Returns true if OK was pressed.
        /// </summary>
        public static bool ShowLicenseServerSettings(IApplicationSettingsProvider settingsProvider, Window owner)
        {
            var view = new LicenseServerView
            {
                DataContext = new LicenseServerViewModel(settingsProvider)
            };

            if (owner != null)
                view.SetParentWindow(owner);

            return view.ShowDialog() == true;
        }

        /// <summary>
        /// Ensures a license before an action (conversion, feature window). Returns true if the user may proceed.
        /// </summary>
        public static bool EnsureLicense(IApplicationSettingsProvider settingsProvider)
        {
            // The previous override cursor is restored even if the check throws, so a nested wait
            // cursor is not lost.
            var cursor = Mouse.OverrideCursor;
            Mouse.OverrideCursor = Cursors.Wait;
            LicenseResult failure;
            try
            {
                failure = PilotPdfLicense.Check(settingsProvider.Settings);
            }
            finally
            {
                Mouse.OverrideCursor = cursor;
            }

            // The dialog is shown only on failure, owned by the current window, and its result
            // decides whether the action proceeds.
            return failure.IsOk || ShowNoLicense(settingsProvider, failure, isStartup: false, LayoutHelper.GetOwnerWindow());
        }
    }
}
