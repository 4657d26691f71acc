using System;
using System.Windows.Input;
using Welletec.Pilot.PilotPDF.Properties;
using Microsoft.Practices.Prism.Commands;

namespace Welletec.Pilot.PilotPDF.Licensing
{
    public class LicenseServerViewModel
    {
        private readonly IApplicationSettingsProvider _settingsProvider;

        public LicenseServerViewModel(IApplicationSettingsProvider settingsProvider)
        {
            _settingsProvider = settingsProvider;
            Servers = settingsProvider.Settings.LicenseServers;
            DetectServer = settingsProvider.Settings.DetectLicenseServer;
            OkCommand = new DelegateCommand(Save);
        }

        public string Servers { get; set; }
        public bool DetectServer { get; set; }

        /// <summary>
        /// Note about the license servers taken from environment variables
        /// (see PilotPdfLicense.EnvironmentServers). Null when this process has none.
        /// </summary>
        public string EnvironmentServersNote
        {
            get
            {
                var environmentServers = PilotPdfLicense.EnvironmentServers;
                // Commas get a following space only in this note; the stored value is unchanged.
                return environmentServers.Length == 0
                    ? null
                    : string.Format(Resources.LicenseServersFromEnvironment,
                        PilotPdfLicense.SERVER_ENVIRONMENT_VARIABLE, environmentServers.Replace(",", ", "));
            }
        }

        public bool HasEnvironmentServers => EnvironmentServersNote != null;

        public ICommand OkCommand { get; }

        private void Save()
        {
            // Saving stores the servers in normalised form, joined with semicolons and no spaces,
            // as LicenseVisibility splits them.
            _settingsProvider.Settings.LicenseServers = string.Join(";", LicenseVisibility.ParseServers(Servers));
            _settingsProvider.Settings.DetectLicenseServer = DetectServer;
            _settingsProvider.SaveSettings();
            Saved?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Raised after OK has saved the servers, so the view can close with a positive result.
        /// </summary>
        public event EventHandler Saved;
    }
}
