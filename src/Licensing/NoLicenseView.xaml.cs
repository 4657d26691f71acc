/*
 * Shows the state where the license could not be obtained and lets the person act on it. The
 * constructor displays the failure it is given. A retry runs a blocking login on a pool thread,
 * then either raises Licensed or shows the new failure. Editing the servers starts a retry only
 * when the callback reports true. IsBusy disables both the retry and server commands while a login
 * runs.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Welletec.Pilot.PilotPDF.Properties;
using Welletec.Pilot.Theme.Controls;
using Welletec.Pilot.Theme.Tools;
using Microsoft.Practices.Prism.Commands;

namespace Welletec.Pilot.PilotPDF.Licensing
{
    public partial class NoLicenseView : DialogWindow
    {
        public NoLicenseView()
        {
            InitializeComponent();
        }
    }

    /// <summary>
    /// The "no license" state: checks again on demand and offers to run the utility that buys and activates the license.
    /// </summary>
    public class NoLicenseViewModel : INotifyPropertyChanged
    {
        private readonly IApplicationSettingsProvider _settingsProvider;
        /// <summary>
        /// Supplied by the caller; a true return starts a new login through RetryAsync.
        /// </summary>
        private readonly Func<bool> _editServers;
        private readonly DelegateCommand _retryCommand;
        private string _reason;
        private string _details;
        private bool _isBusy;

        public NoLicenseViewModel(
            IApplicationSettingsProvider settingsProvider,
            LicenseResult failure,
            bool isStartup,
            Func<bool> editServers)
        {
            _settingsProvider = settingsProvider;
            _editServers = editServers;

            _retryCommand = new DelegateCommand(() => RetryAsync(), () => !IsBusy);

            WizardCommand = new DelegateCommand(StartWizard);
            // Shares the busy gate with retry, because a server change starts a login of its own.
            ServerCommand = new DelegateCommand(EditServers, () => !IsBusy);

            // Null when not at startup.
            CancelCaption = isStartup ? Resources.LicenseExit : null;

            // The failure must be non-null, because Show reads its Code and Message.
            Show(failure);
        }

        /// <summary>
        /// Is raised when the license is obtained.
        /// </summary>
        public event EventHandler Licensed;

        public string Reason
        {
            get => _reason;
            private set
            {
                _reason = value;
                OnPropertyChanged(nameof(Reason));
            }
        }

        public string Details
        {
            get => _details;
            private set
            {
                _details = value;
                OnPropertyChanged(nameof(Details));
            }
        }

        public bool IsBusy
        {
            get => _isBusy;
            private set
            {
                _isBusy = value;
                OnPropertyChanged(nameof(IsBusy));
                // Both commands are re-queried so their buttons follow the busy flag.
                _retryCommand.RaiseCanExecuteChanged();
                ((DelegateCommand)ServerCommand).RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// The caption of the dismissive button - set only at startup.
        /// </summary>
        public string CancelCaption { get; }

        public ICommand RetryCommand => _retryCommand;

        public ICommand WizardCommand { get; }

        public ICommand ServerCommand { get; }

        private async Task RetryAsync()
        {
            IsBusy = true;
            // Settings are read before the hop to the pool thread, and Login then uses that
            // snapshot.
            ApplicationSettings settings = _settingsProvider.Settings;
            // Login blocks until the license server answers, so it runs off the calling thread.
            LicenseResult result = await Task.Run(() => PilotPdfLicense.Login(settings));
            IsBusy = false;

            // On success, Reason and Details keep their last text and only Licensed is raised.
            if (result.IsOk)
                Licensed?.Invoke(this, EventArgs.Empty);
            else
                Show(result);
        }

        private void StartWizard()
        {
            // Returns without waiting for the utility, so no check follows here.
            bool launched = PilotPdfLicense.StartLicenseWizard();
            // When the launch succeeds, Details keeps its previous text.
            if (!launched)
                Details = string.Format(Resources.LicenseWizardNotFound, PilotPdfLicense.LicenseWizardPath);
        }

        private void EditServers()
        {
            if (_editServers())
                _ = RetryAsync();
        }

        private void Show(LicenseResult result)
        {
            // The reason comes from GetReason, which names the servers of the most recent login.
            Reason = PilotPdfLicense.GetReason(result);
            // For example, code 14 with message "x" gives "14 - x".
            Details = $"{result.Code} - {result.Message}";
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
