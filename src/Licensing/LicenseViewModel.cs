using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Welletec.Pilot.PilotPDF.Properties;
using Welletec.Pilot.Theme;
using Welletec.Pilot.Theme.Tools;
using Microsoft.Practices.Prism.Commands;

namespace Welletec.Pilot.PilotPDF.Licensing
{
    /// <summary>
    /// Drives the license panel of the startup page and the license window: shows whether the license is held and,
    /// when it is not, retries the login on demand or when the window is activated again.
    /// </summary>
    public class LicenseViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Everything here is read and set on the UI thread: the awaits resume on the captured
        /// context, so the flags below need no locking.
        /// </summary>
        private readonly IApplicationSettingsProvider _settingsProvider;
        private readonly DelegateCommand _retryCommand;
        private readonly DelegateCommand[] _unlicensedCommands;
        private readonly DelegateCommand[] _licensedCommands;
        private bool _isLicensed;
        private bool _isBusy;
        private bool _hasResult;
        private string _message;
        private string _error;
        private LicenseInfo _info;
        private DateTime _lastQuietRetry;
        /// <summary>
        /// Set when a retry is asked for while a login is running, so that login is followed by one
        /// more attempt instead of a second login running alongside it.
        /// </summary>
        private bool _retryPending;
        /// <summary>
        /// True while the server settings dialog is open, so activation events raised by that
        /// dialog do not start a quiet retry behind it.
        /// </summary>
        private bool _isSettingUpServer;
        /// <summary>
        /// Minimum gap between retries started by window activation; with 5 seconds, an activation
        /// 3 seconds after the last one is ignored.
        /// </summary>
        private static readonly TimeSpan QUIET_RETRY_INTERVAL = TimeSpan.FromSeconds(5);

        public LicenseViewModel(IApplicationSettingsProvider settingsProvider)
        {
            _settingsProvider = settingsProvider;

            // Disabled while a login runs; IsBusy raises CanExecuteChanged so the button follows.
            _retryCommand = new DelegateCommand(() => RetryAsync(), () => !IsBusy);

            ShowPageCommand = new DelegateCommand(
                () => PageRequested?.Invoke(this, EventArgs.Empty));

            CopyCommand = new DelegateCommand(Copy);

            // The same command instance sits in both button sets, so the server setup button stays
            // the same whichever set is shown.
            var setupServer = new DelegateCommand(SetupServer)
            {
                Caption = Resources.LicenseServerSetup,
                Hint = Resources.LicenseServerSetupHint,
                Icon = Icons.Instance.NetworkIcon
            };

            _unlicensedCommands = new[]
            {
                new DelegateCommand(() => StartWizardAsync())
                {
                    Caption = Resources.LicenseActivate,
                    Hint = Resources.LicenseActivateHint,
                    Icon = Icons.Instance.LicenseAddIcon
                },
                setupServer
            };

            _licensedCommands = new[]
            {
                new DelegateCommand(() => StartWizardAsync())
                {
                    Caption = Resources.LicenseWizard,
                    Hint = Resources.LicenseWizardHint,
                    Icon = Icons.Instance.LicenseAddIcon
                },
                setupServer
            };

            // Trust the login that was already running while setting the window up, unless it has already produced a result.
            Task<LicenseResult> startupLogin = PilotPdfLicense.StartupLogin;
            // A login still running is awaited rather than started again; a finished or absent one
            // is shown at once from the stored state.
            if (startupLogin != null && !startupLogin.IsCompleted)
                _ = WaitForStartupLoginAsync(startupLogin);
            else
                Show(PilotPdfLicense.IsLoggedIn, PilotPdfLicense.LastResult);

            // Starts the throttle clock, so the first activation right after construction does not
            // retry at once.
            _lastQuietRetry = DateTime.Now;
        }

        /// <summary>
        /// Is raised when the license is obtained - unblocks the viewer.
        /// </summary>
        public event EventHandler Licensed;

        /// <summary>
        /// Is raised when the license page should be shown.
        /// </summary>
        public event EventHandler PageRequested;

        /// <summary>
        /// Is the license held.
        /// </summary>
        public bool IsLicensed
        {
            get => _isLicensed;
            // Commands and CanRetry depend on this value, so they are announced with it.
            private set
            {
                _isLicensed = value;
                OnPropertyChanged(nameof(IsLicensed));
                OnPropertyChanged(nameof(Commands));
                OnPropertyChanged(nameof(CanRetry));
            }
        }

        /// <summary>
        /// Is the last login attempt still running.
        /// </summary>
        public bool IsBusy
        {
            get => _isBusy;
            private set
            {
                _isBusy = value;
                OnPropertyChanged(nameof(IsBusy));
                OnPropertyChanged(nameof(CanRetry));
                _retryCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Is the last login attempt already finished.
        /// </summary>
        public bool HasResult
        {
            get => _hasResult;
            private set
            {
                _hasResult = value;
                OnPropertyChanged(nameof(HasResult));
            }
        }

        /// <summary>
        /// Explains why the license is not held, in plain terms - empty when it is held or the reason is an error.
        /// </summary>
        public string Message
        {
            get => _message;
            private set
            {
                _message = value;
                OnPropertyChanged(nameof(Message));
                OnPropertyChanged(nameof(HasMessage));
            }
        }

        /// <summary>
        /// Is there an explanation for the panel to show.
        /// </summary>
        public bool HasMessage => !string.IsNullOrEmpty(Message);

        /// <summary>
        /// The reason the license could not be obtained, in plain terms - empty when it is held.
        /// </summary>
        public string Error
        {
            get => _error;
            private set
            {
                _error = value;
                OnPropertyChanged(nameof(Error));
                OnPropertyChanged(nameof(HasError));
            }
        }

        /// <summary>
        /// Did the license check fail - separate from the explanation, which is sometimes not an error at all.
        /// </summary>
        public bool HasError => !string.IsNullOrEmpty(Error);

        /// <summary>
        /// The buttons of the license panel.
        /// </summary>
        public IEnumerable<DelegateCommand> Commands => IsLicensed ? _licensedCommands : _unlicensedCommands;

        /// <summary>
        /// Can the check be made again - there is nothing to re-check while one is already running.
        /// </summary>
        public bool CanRetry => !IsLicensed && !IsBusy;

        /// <summary>
        /// Checks again - after the license has been purchased or a server has been configured.
        /// </summary>
        public ICommand RetryCommand => _retryCommand;

        /// <summary>
        /// Requests the license page.
        /// </summary>
        public ICommand ShowPageCommand { get; }

        /// <summary>
        /// What the license was issued for - empty when it is not held.
        /// </summary>
        public LicenseInfo Info
        {
            get => _info;
            // Every status text is derived from Info, so each of them is re-announced whenever it
            // changes.
            private set
            {
                _info = value;
                OnPropertyChanged(nameof(Info));
                OnPropertyChanged(nameof(Status));
                OnPropertyChanged(nameof(IsExpiringSoon));
                OnPropertyChanged(nameof(ShortStatus));
                OnPropertyChanged(nameof(Details));
            }
        }

        /// <summary>
        /// Does the license run out soon.
        /// </summary>
        public bool IsExpiringSoon => Info != null && Info.IsExpiringSoon(DateTime.UtcNow);

        /// <summary>
        /// When the license runs out - what the panel says while the license is held.
        /// </summary>
        public string Status => IsExpiringSoon
            ? string.Format(Resources.LicenseExpiresSoon, Info.ExpiresAt.Value)
            : Resources.LicenseActive;

        /// <summary>
        /// The license status in brief - for the viewer status bar, which has no room for the license detail list.
        /// </summary>
        public string ShortStatus
        {
            get
            {
                // No info at all is shown as a local license, the same as a held non-network one.
                if (Info == null)
                    return Resources.LicenseStatusLocal;
                if (IsExpiringSoon)
                    return string.Format(Resources.LicenseStatusExpires, Info.ExpiresAt.Value);
                if (!Info.IsNetwork)
                    return Resources.LicenseStatusLocal;
                return string.IsNullOrEmpty(Info.Server)
                    ? Resources.LicenseStatusNetwork
                    : string.Format(Resources.LicenseStatusNetworkServer, Info.Server);
            }
        }

        /// <summary>
        /// What the held license has been issued for.
        /// </summary>
        public IEnumerable<LicenseDetail> Details => GetDetails(Info);

        /// <summary>
        /// What the license is issued for - for the license window.
        /// </summary>
        public static IReadOnlyList<LicenseDetail> GetDetails(LicenseInfo info)
        {
            var details = new List<LicenseDetail>();
            // An empty list rather than null, so the binding and ToText need no null check.
            if (info == null)
                return details;

            if (info.LicenseId != null)
                details.Add(new LicenseDetail(Resources.LicenseNumber, info.LicenseId));

            string type = info.IsNetwork ? Resources.LicenseTypeNetwork : Resources.LicenseTypeLocal;
            if (info.IsTrial)
                type = string.Format(Resources.LicenseTypeTrial, type);
            details.Add(new LicenseDetail(Resources.LicenseType, type));

            if (!string.IsNullOrEmpty(info.Server))
                details.Add(new LicenseDetail(Resources.LicenseServer, info.Server));

            string term = info.ExpiresAt.HasValue
                ? string.Format(Resources.LicenseTermUntil, info.ExpiresAt.Value)
                : Resources.LicenseTermUnlimited;
            details.Add(new LicenseDetail(Resources.LicenseTerm, term));

            // A seat count of zero or less is treated as not known and left out.
            if (info.Seats > 0)
                details.Add(new LicenseDetail(Resources.LicenseSeats, info.Seats.ToString()));

            return details;
        }

        /// <summary>
        /// The details as text - for copying.
        /// </summary>
        public static string ToText(IEnumerable<LicenseDetail> details) => string.Join(
            Environment.NewLine,
            details.Select(detail => detail.Label + ": " + detail.Value));

        /// <summary>
        /// Copies the license details to the clipboard.
        /// </summary>
        public ICommand CopyCommand { get; }

        private void Copy()
        {
            string text = ToText(Details);
            // Nothing is copied when there are no details, so the clipboard keeps its previous
            // content.
            if (text.Length > 0)
                Clipboard.SetText(text);
        }

        /// <summary>
        /// Re-checks when the viewer is brought up, so starting the license server and switching back is enough,
        /// but throttled - window activation fires on every alt-tab, not only when the person comes back.
        /// </summary>
        public void OnWindowActivated()
        {
            // Without a license server dialog check, closing that dialog would also count as an
            // activation and retry on top of the retry it starts itself.
            if (IsLicensed || IsBusy || _isSettingUpServer)
                return;
            if (DateTime.Now - _lastQuietRetry < QUIET_RETRY_INTERVAL)
                return;

            // The clock is reset before the retry starts, so activations during the login are
            // throttled too.
            _lastQuietRetry = DateTime.Now;
            _ = RetryAsync();
        }

        /// <summary>
        /// Shows the current state - used when the license window is reopened.
        /// </summary>
        public void Refresh()
        {
            Show(PilotPdfLicense.IsLoggedIn, PilotPdfLicense.LastResult);
        }

        private async Task WaitForStartupLoginAsync(Task<LicenseResult> startupLogin)
        {
            IsBusy = true;
            LicenseResult result;
            try
            {
                result = await startupLogin;
            }
            finally
            {
                // IsBusy is cleared even if the startup login throws; the exception then
                // propagates out of this discarded task and Show is not reached.
                IsBusy = false;
            }
            Show(result.IsOk, result);

            // A retry asked for during the startup login is run only if that login failed; a
            // success makes it pointless.
            if (_retryPending && !result.IsOk)
            {
                _retryPending = false;
                _ = RetryAsync();
            }
        }

        private async Task RetryAsync()
        {
            // RetryAsync itself keeps running while busy, so a second call only marks a follow-up
            // attempt.
            if (IsBusy)
            {
                _retryPending = true;
                return;
            }

            IsBusy = true;
            LicenseResult result;
            // A retry requested while the login was running is made once that login has failed.
            do
            {
                _retryPending = false;
                // Settings are read on the UI thread for every attempt, so a server saved during
                // the previous attempt is used by the next one.
                ApplicationSettings settings = _settingsProvider.Settings;
                result = await Task.Run(() => PilotPdfLicense.Login(settings));
            } while (_retryPending && !result.IsOk);
            _retryPending = false;
            IsBusy = false;
            Show(result.IsOk, result);
        }

        private void SetupServer()
        {
            _isSettingUpServer = true;
            bool saved;
            try
            {
                saved = LicenseDialogs.ShowLicenseServerSettings(
                    _settingsProvider,
                    LayoutHelper.GetOwnerWindow());
            }
            finally
            {
                _isSettingUpServer = false;
            }

            if (saved)
                _ = RetryAsync();
        }

        private async Task StartWizardAsync()
        {
            // Awaits the wizard exit, so the retry below sees whatever it activated.
            bool launched = await PilotPdfLicense.RunLicenseWizard();
            if (!launched)
            {
                Error = string.Format(Resources.LicenseWizardNotFound, PilotPdfLicense.LicenseWizardPath);
                return;
            }
            // The wizard may have purchased a license - check again.
            _ = RetryAsync();
        }

        private void Show(bool isLicensed, LicenseResult result)
        {
            // Captured before the update so Licensed fires only on the transition from unlicensed
            // to licensed, not on every refresh.
            bool wasLicensed = IsLicensed;
            IsLicensed = isLicensed;
            HasResult = true;
            Info = isLicensed ? PilotPdfLicense.Info : null;
            if (isLicensed)
            {
                Message = null;
                Error = null;
                if (!wasLicensed)
                    Licensed?.Invoke(this, EventArgs.Empty);
                return;
            }

            // No result at all is while the checker is still coming up. A missing license is not an error either: it is the normal
            // state before anything is purchased, so it is said in plain terms rather than with a Guardant code.
            bool notFound = result == null || PilotPdfLicense.IsNotFound(result);
            Message = notFound ? Resources.LicenseWelcome : null;
            Error = notFound ? null : PilotPdfLicense.GetReason(result);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
