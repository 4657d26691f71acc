using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using Welletec.Pilot.PilotPDF.Properties;
using log4net;

namespace Welletec.Pilot.PilotPDF.Licensing
{
    [Obfuscation]
    internal static class PilotPdfLicense
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(PilotPdfLicense));

        /// <summary>
        /// The license manager utility, buys and activates the license.
        /// </summary>
        public const string LICENSE_WIZARD_FILE_NAME = "license_wizard.exe";

        /// <summary>
        /// The environment variable that points at a Guardant License Server hosting the license.
        /// </summary>
        public const string SERVER_ENVIRONMENT_VARIABLE = "PILOT_PDF_LICENSE_SERVER";

        /// <summary>
        /// The feature of the PDF viewer product.
        /// </summary>
        public const uint PILOT_PDF_FEATURE = 5001;

        private const int GRD_FEATURE_NOT_FOUND = 2;
        private const int GRD_FEATURE_RESOURCE_EXHAUST = 3;
        private const int GRD_LICENSE_NOT_ACTIVATED = 7;
        private const int GRD_REQUEST_FAILED = 12;
        private const int GRD_GET_RESPONSE_FAILED = 13;
        private const int GRD_SERVER_NOT_FOUND = 14;
        private const int GRD_NO_LICENSE_AVAILABLE = 27;
        private const int GRD_FEATURE_EXPIRED = 29;
        private const int GRD_UNABLE_SEND_REQUEST_TO_ADMIN_RUNTIME = 32;
        private const int GRD_DONGLE_NOT_FOUND = 33;
        private const int GRD_NO_RESULTS_FOUND = 34;
        private const int GRD_DETACHED_LICENSE_EXPIRED = 55;
        private const int GRD_TRIAL_LICENSE_EXPIRED = 58;
        private const int GRD_LICENSE_CONTAINER_MISSED_OR_NOT_INSTALLED = 72;

        /// <summary>
        /// Serialises login, check and logout, since they share one Guardant session and the static
        /// state below.
        /// </summary>
        private static readonly object Sync = new object();
        /// <summary>
        /// Volatile so the UI thread reads current values without taking the lock that a running
        /// login holds.
        /// </summary>
        private static volatile bool _isLoggedIn;
        private static volatile LicenseResult _lastResult;
        private static volatile IReadOnlyList<string> _lastServers = Array.Empty<string>();
        private static volatile LicenseInfo _info;

        /// <summary>
        /// Is the seat held.
        /// </summary>
        public static bool IsLoggedIn => _isLoggedIn;

        /// <summary>
        /// The result of the last login or check.
        /// </summary>
        public static LicenseResult LastResult => _lastResult;

        /// <summary>
        /// What the held license has been issued for.
        /// </summary>
        public static LicenseInfo Info => _info;

        /// <summary>
        /// The servers given by the <see cref="SERVER_ENVIRONMENT_VARIABLE"/> environment variable.
        /// </summary>
        public static string EnvironmentServers =>
            string.Join(";", LicenseVisibility.ParseServers(
                Environment.GetEnvironmentVariable(SERVER_ENVIRONMENT_VARIABLE)));

        /// <summary>
        /// The login started while the window is set up - the viewer awaits it instead of starting another one.
        /// </summary>
        public static Task<LicenseResult> StartupLogin { get; private set; }

        /// <summary>
        /// Starts the login in the background while the window is set up - the controls must exist before
        /// the answer can be shown.
        /// </summary>
        public static Task<LicenseResult> BeginStartupLogin(ApplicationSettings settings)
        {
            // Replaces any earlier startup task; only the latest is awaited by the view model.
            StartupLogin = Task.Run(() => Login(settings));
            return StartupLogin;
        }

        /// <summary>
        /// Logs in. Blocks for as long as the license server takes to answer.
        /// </summary>
        public static LicenseResult Login(ApplicationSettings settings)
        {
            lock (Sync)
            {
                string environmentServers = EnvironmentServers;
                if (environmentServers.Length > 0)
                    Logger.Info("PDF viewer license server: " + environmentServers);

                string servers = LicenseVisibility.MergeServers(environmentServers, settings.LicenseServers);
                // Kept so GetReason can name the servers in a later busy message without the
                // settings.
                _lastServers = LicenseVisibility.ParseServers(servers);
                string visibility = LicenseVisibility.ToJson(servers, settings.DetectLicenseServer);
                LicenseResult result = GuardantLicense.Login(PILOT_PDF_FEATURE, visibility);

                _isLoggedIn = result.IsOk;
                _lastResult = result;
                // Info is read only after a successful login and is null otherwise.
                LicenseInfo info = result.IsOk ? ReadInfo() : null;
                _info = info;

                if (result.IsOk)
                    Logger.Info("PDF viewer license obtained.");
                else
                    Logger.Error(
                        $"PDF viewer license is not obtained: {result}{Environment.NewLine}{GetDiagnostics(visibility)}");

                return result;
            }
        }

        /// <summary>
        /// Confirms the held license, or logs in when it is not held.
        /// </summary>
        public static LicenseResult Check(ApplicationSettings settings)
        {
            lock (Sync)
            {
                // A held seat is confirmed first; only a failed check falls through to a new
                // login, inside the same lock (the lock is reentrant).
                if (_isLoggedIn)
                {
                    LicenseResult result = GuardantLicense.Check();
                    if (result.IsOk)
                    {
                        // A successful check leaves the servers and info from the original login
                        // unchanged.
                        _lastResult = result;
                        return result;
                    }

                    // The check has failed - log in anew.
                    Logger.Warn($"PDF viewer license check failed: {result}");
                }

                return Login(settings);
            }
        }

        /// <summary>
        /// Releases the held license.
        /// </summary>
        public static void Logout()
        {
            lock (Sync)
            {
                CloseSession();
            }
        }

        /// <summary>
        /// Is there no license to be had - the normal state before a license is activated.
        /// </summary>
        public static bool IsNotFound(LicenseResult result)
        {
            switch (result.Code)
            {
                case GRD_FEATURE_NOT_FOUND:
                case GRD_LICENSE_NOT_ACTIVATED:
                case GRD_NO_LICENSE_AVAILABLE:
                case GRD_DONGLE_NOT_FOUND:
                case GRD_NO_RESULTS_FOUND:
                case GRD_LICENSE_CONTAINER_MISSED_OR_NOT_INSTALLED:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Why the license could not be obtained - a reason to show, not a diagnostics code.
        /// </summary>
        public static string GetReason(LicenseResult result)
        {
            return GetReason(result, _lastServers);
        }

        /// <summary>
        /// Why the license could not be obtained - a reason to show, not a diagnostics code.
        /// </summary>
        public static string GetReason(LicenseResult result, IReadOnlyList<string> servers)
        {
            // Not-found codes are tested first, so they never reach the switch below.
            if (IsNotFound(result))
                return Resources.LicenseNotFound;

            switch (result.Code)
            {
                case GRD_FEATURE_RESOURCE_EXHAUST:
                    return GetBusyReason(servers);
                case GRD_FEATURE_EXPIRED:
                case GRD_DETACHED_LICENSE_EXPIRED:
                case GRD_TRIAL_LICENSE_EXPIRED:
                    return Resources.LicenseExpired;
                case GRD_REQUEST_FAILED:
                case GRD_GET_RESPONSE_FAILED:
                case GRD_SERVER_NOT_FOUND:
                case GRD_UNABLE_SEND_REQUEST_TO_ADMIN_RUNTIME:
                    return Resources.LicenseServerUnavailable;
                default:
                    return Resources.LicenseUnavailable;
            }
        }

        private static string GetBusyReason(IReadOnlyList<string> servers)
        {
            string serversText = servers == null ? string.Empty : string.Join(", ", servers);
            // Line breaks in the resource text are flattened to spaces so the message fits on one
            // line.
            return string.Format(Resources.LicenseBusy, serversText).Replace("\r\n", " ");
        }

        /// <summary>
        /// The path of the license manager utility - next to the application.
        /// </summary>
        public static string LicenseWizardPath =>
            Path.Combine(AppDomain.CurrentDomain.BaseDirectory, LICENSE_WIZARD_FILE_NAME);

        /// <summary>
        /// Runs the license manager utility, which buys and activates the license. Does not wait for it to finish.
        /// Returns false when it is not there.
        /// </summary>
        public static bool StartLicenseWizard()
        {
            bool started = LaunchLicenseWizard(out Process wizard);
            // Only the process handle is released; the wizard keeps running. Process.Start may
            // return null, hence the null check.
            if (started)
                wizard?.Dispose();
            return started;
        }

        /// <summary>
        /// Runs the license manager utility and waits for it to finish, off the UI thread. Returns false when it is not there.
        /// </summary>
        public static async Task<bool> RunLicenseWizard()
        {
            bool started = LaunchLicenseWizard(out Process wizard);
            if (!started)
                return false;

            // A null process still counts as launched and the wait is skipped.
            if (wizard != null)
                using (wizard)
                    await Task.Run(() => wizard.WaitForExit());

            Logger.Info("License wizard has finished.");
            return true;
        }

        private static bool LaunchLicenseWizard(out Process wizard)
        {
            wizard = null;
            string path = LicenseWizardPath;
            // A missing file returns false rather than letting Process.Start throw.
            if (!File.Exists(path))
            {
                Logger.Error("License wizard was not found: " + path);
                return false;
            }

            wizard = Process.Start(
                new ProcessStartInfo(path)
                {
                    UseShellExecute = true
                });
            return true;
        }


        /// <summary>
        /// A failure to collect diagnostics must not hide the login error being logged, so it
        /// becomes text instead.
        /// </summary>
        private static string GetDiagnostics(string visibility)
        {
            try
            {
                return GuardantLicense.GetFeatureDiagnostics(PILOT_PDF_FEATURE, visibility);
            }
            catch (Exception ex)
            {
                return "Guardant diagnostics are not available: " + ex.Message;
            }
        }

        private static LicenseInfo ReadInfo()
        {
            try
            {
                GuardantInfo info = GuardantLicense.GetInfo();
                Logger.Info($"PDF viewer license: {info}");
                return LicenseInfo.Parse(info.Json, PILOT_PDF_FEATURE, info.RemainingSeconds, DateTime.UtcNow);
            }
            catch (Exception ex)
            {
                Logger.Warn("PDF viewer license details are not available: " + ex.Message);
                // Falls back to an empty info with -1 remaining seconds so a held license still
                // shows status when details cannot be read.
                return LicenseInfo.Parse(null, PILOT_PDF_FEATURE, -1, DateTime.UtcNow);
            }
        }

        private static void CloseSession()
        {
            // Logout without a held seat does nothing.
            if (!_isLoggedIn)
                return;

            GuardantLicense.Logout();
            _isLoggedIn = false;
            _info = null;
        }
    }
}
