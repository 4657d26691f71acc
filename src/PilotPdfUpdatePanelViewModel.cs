/*
 * Drives the viewer's update panel. It asks an update manager whether a newer build exists, turns
 * each state change reported by the update listener into panel fields, and lets the user download
 * an update, restart into it, or read about it. Control goes from CheckClientIsUpToDate to the
 * manager, then back through the listener's PilotPdfUpdaterStateChanged event to
 * OnClientUpdateStateChanged. On DownloadFinished that handler unzips the package and stores its
 * path in _packagePath, and RestartAndUpdate later hands that path to the updater process and
 * shuts the viewer down. Errors are reported to the listener or rethrown through the application
 * dispatcher.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Principal;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using Welletec.Pilot.Common.Utils;
using Welletec.Pilot.PilotPDF.Properties;
using Welletec.Pilot.UpdateManager;
using Welletec.Pilot.Updater.Interface;
using Welletec.Pilot.VisualElements.Tools;
using Microsoft.Practices.Prism.Commands;
using Version = System.Version;

namespace Welletec.Pilot.PilotPDF
{
    public class PilotPdfUpdatePanelViewModel : PropertyChangedBase
    {
        /// <summary>
        /// Serializes CheckClientIsUpToDate calls within this process, so two checks do not
        /// configure and run the manager at the same time.
        /// </summary>
        private readonly object _lockObj = new object();

        public ICommand RetryDownloadCommand { get; private set; }
        public ICommand RestartClientCommand { get; private set; }
        public ICommand DownloadUpdateCommand { get; private set; }
        public ICommand RecentChangesCommand { get; private set; }
        public ICommand ClosePanelCommand { get; private set; }

        private readonly IPilotPdfUpdateManager _pilotPdfUpdateManager;
        private readonly IUpdatableApp _updatableApp;
        private readonly IUpdatableViewer _updatableViewer;
        private readonly IApplicationSettingsProvider _settingsProvider;
        private readonly IPilotPdfUpdateListener _updateListener;
        private readonly PilotPdfUpdatePanelResolver _panelResolver;

        private PilotPdfUpdatePanelFields _panelFields;
        private Version _availableVersion;

        private readonly Version _currentPilotPdfVersion;
        private PilotPdfUpdateState _updatePanelState;
        /// <summary>
        /// Set by CheckClientIsUpToDate and consumed by the next state change, which passes it to
        /// the resolver and then clears it, so only the first notification after a forced check
        /// sees true.
        /// </summary>
        private bool _forcedCheck;
        /// <summary>
        /// Path of the unzipped package, read by RestartAndUpdate; it is null until
        /// UpdatePackagePathAndUnzip first assigns it.
        /// </summary>
        private string _packagePath;

        public PilotPdfUpdateState UpdatePanelState
        {
            get { return _updatePanelState; }
            private set
            {
                _updatePanelState = value;
                NotifyOfPropertyChange(() => UpdatePanelState);
            }
        }

        public PilotPdfUpdatePanelFields PanelFields
        {
            get { return _panelFields; }
            set
            {
                _panelFields = value;
                NotifyOfPropertyChange(() => PanelFields);
            }
        }

        public string LatestPilotPdfVersion
        {
            get { return _availableVersion?.ToString(); }
            private set
            {
                // Version.Parse throws on a malformed string; the only caller passes
                // Version.ToString output, which parses back to the same version.
                _availableVersion = Version.Parse(value);
                NotifyOfPropertyChange(() => LatestPilotPdfVersion);
            }
        }

        public string CurrentPilotPdfVersion
        {
            get { return _currentPilotPdfVersion?.ToString(); }
        }

        public PilotPdfUpdatePanelViewModel(
          IUpdatableApp updatableApp,
          IUpdatableViewer viewer,
          IApplicationSettingsProvider settingsProvider,
          IPilotPdfUpdateListener updateListener)
        {
            _updatableApp = updatableApp;
            _updatableViewer = viewer;
            _settingsProvider = settingsProvider;
            PanelFields = new PilotPdfUpdatePanelFields();
            // A non-null result of ClientVersionExtension.GetFakeVersion takes precedence over the
            // executing assembly's own version, and the chosen value is also passed to the update
            // manager below.
            _currentPilotPdfVersion = ClientVersionExtension.GetFakeVersion() ?? Assembly.GetExecutingAssembly().GetName().Version;
            _panelResolver = new PilotPdfUpdatePanelResolver();
            RestartClientCommand = new DelegateCommand(RestartAndUpdate);
            DownloadUpdateCommand = new DelegateCommand(DownloadUpdate);
            RetryDownloadCommand = new DelegateCommand(RetryDownloadUpdate);
            RecentChangesCommand = new DelegateCommand(ShowRecentChanges);
            ClosePanelCommand = new DelegateCommand(ClosePanel);
            _updateListener = updateListener;
            _updateListener.PilotPdfUpdaterStateChanged += OnClientUpdateStateChanged;
            _pilotPdfUpdateManager = new PilotPdfUpdateManager(updateListener, settingsProvider, _currentPilotPdfVersion, _updatableApp.GetLocalUpdatePath());
        }

        private void ClosePanel()
        {
            PanelFields = new PilotPdfUpdatePanelFields();
        }

        private void RetryDownloadUpdate()
        {
            _pilotPdfUpdateManager.StartDownloadUpdate();
        }

        private void DownloadUpdate()
        {
            // RetryDownloadUpdate calls StartDownloadUpdate without a version, while this passes
            // _availableVersion, which stays null until a state change has stored
            // LatestPilotPdfVersion.
            _pilotPdfUpdateManager.DownloadUpdate(_availableVersion);
        }

        private void UpdatePackagePathAndUnzip()
        {
            try
            {
                using (var connection = new PilotUpdaterConnection())
                {
                    var updateFileName = FindFirstUpdateFile();
                    // FindFirstUpdateFile has already reported a missing package.
                    if (updateFileName == null)
                        return;
                    // Unzips using the app's tag and platform; the downloaded archive is deleted
                    // afterwards whether or not a package path comes back.
                    _packagePath = connection.UnzipPackage(updateFileName, _updatableApp.GetTag(), _updatableApp.GetPlatform());
                    if (string.IsNullOrEmpty(_packagePath))
                    {
                        _updateListener.PilotPdfUpdateError(new Exception("Update not applied, update package not found " + updateFileName));
                    }
                    // SafeDelete returns early for a missing file and ignores any delete failure,
                    // so cleanup cannot turn a finished unzip into a reported error.
                    SafeDelete(updateFileName);
                }
            }
            catch (Exception ex)
            {
                _updateListener.PilotPdfUpdateError(ex);
            }
        }

        private void RestartAndUpdate()
        {
            try
            {
                using (var connection = new PilotUpdaterConnection())
                {
                    // The updater receives this process id and the current Windows user name
                    // (empty when no identity is available), along with the app path and the
                    // unzipped package path.
                    var processId = Process.GetCurrentProcess().Id;
                    WindowsIdentity identity = WindowsIdentity.GetCurrent();
                    var userName = identity == null ? String.Empty : identity.Name;

                    connection.StartUpdateClient(processId, userName, _updatableApp.GetApplicationPath(), _packagePath);
                }
                // Shutdown begins only after StartUpdateClient has returned without throwing; on
                // failure the viewer stays open and the error goes to the listener.
                _updatableViewer.BeginShutdown();
            }
            catch (Exception ex)
            {
                _updateListener.PilotPdfUpdateError(ex);
            }
        }

        private void ShowRecentChanges()
        {
            var isBeta = _pilotPdfUpdateManager.CheckBetaChannel;
            // Builds the release-notes URL from resource strings, choosing the repository name by
            // the manager's beta flag and adding the current UI culture, then opens it with
            // Process.Start.
            Process.Start(String.Format(Resources.ReleaseNotesUrlFormat, Resources.ReleaseNotesRepoId, PilotPdfUpdateManager.GetRepoName(isBeta), Thread.CurrentThread.CurrentUICulture));
        }

        /// <summary>
        /// Returns the first file in the update folder whose name contains the package name, compared
        /// case-insensitively; null if none or the folder cannot be read.
        /// </summary>
        private string FindFirstUpdateFile()
        {
            try
            {
                // First throws when no file name matches, and GetFiles throws for an unreadable
                // folder; both cases land in the catch below.
                return Directory.GetFiles(_updatableApp.GetLocalUpdatePath()).First(fileName => fileName.ToLower().Contains(App.Name));
            }
            catch (Exception)
            {
                _updateListener.DownloadUpdateError(Properties.Resources.UnableToFindFile+_updatableApp.GetTag()+ Properties.Resources.UnableToFindFileByPath + _updatableApp.GetLocalUpdatePath());
                return null;
            }
        }

        private void OnClientUpdateStateChanged(object sender, PilotPdfUpdateStateEventArgs stateEventArgs)
        {
            try
            {
                PanelFields = _panelResolver.GetFields(stateEventArgs, _pilotPdfUpdateManager.AvailableVersion, _forcedCheck);
                _forcedCheck = false;
                UpdatePanelState = stateEventArgs.State;

                switch (UpdatePanelState)
                {
                    case PilotPdfUpdateState.UpToDate:
                    case PilotPdfUpdateState.NewReleaseAvailable:
                    case PilotPdfUpdateState.NewBetaAvailable:
                        // For the three check outcomes, the latest version is copied from the
                        // manager when it has one; a null version leaves the previously shown
                        // value in place.
                        var latestVersion = _pilotPdfUpdateManager.AvailableVersion;
                        if (latestVersion != null)
                        {
                            LatestPilotPdfVersion = latestVersion.ToString();
                        }
                        break;
                    case PilotPdfUpdateState.DownloadFinished:
                        UpdatePackagePathAndUnzip();
                        break;
                }
            }
            catch (Exception ex)
            {
                // Any exception is thrown again inside a delegate run by the dispatcher's RunSync,
                // so it surfaces on the application's dispatcher rather than in the listener that
                // raised the event.
                Application.Current.Dispatcher.RunSync(delegate { throw ex; });
            }
        }

        public void CheckClientIsUpToDate(bool forcedCheck)
        {
            _forcedCheck = forcedCheck;
            // Добавлена ин-процесс синхронизация для прохода FxCopCleanCode tasks
            lock (_lockObj)
            {
                try
                {
                    // The beta-channel flag is re-read from the settings on every check, so a
                    // changed setting applies to the next check.
                    _pilotPdfUpdateManager.CheckBetaChannel = _settingsProvider.Settings.CheckBetaChannel;
                    _pilotPdfUpdateManager.CheckIfClientIsUpToDate();
                }
                catch (Exception ex)
                {
                    Application.Current.Dispatcher.RunSync(delegate { throw ex; });
                }
            }
        }

        internal static void SafeDelete(string filename)
        {
            if (!File.Exists(filename))
                return;

            try
            {
                File.Delete(filename);
            }
            catch
            {
            }
        }
    }
}
