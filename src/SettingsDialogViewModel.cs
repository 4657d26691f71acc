/*
 * Holds an editable copy of the application settings for a dialog and writes it back when OK is
 * pressed. The constructor copies the saved values from the settings provider into the bound
 * properties. Setting the selected culture, theme, user name or either update flag, or running the
 * proxy command, marks the data as changed and refreshes whether OK is enabled. OnOk copies every
 * value back into the provider's settings, saves them and then raises Saved, which the view uses
 * to close. InfoMessage compares the current language and theme with the saved ones to warn that a
 * restart is needed.
 */
namespace Welletec.Pilot.PilotPDF
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Globalization;
    using System.Linq;
    using System.Windows.Input;
    using Welletec.Pilot.Common;
    using Welletec.Pilot.Themes;
    using Welletec.Pilot.VisualElements;
    using Welletec.Pilot.VisualElements.Properties;

    using Microsoft.Practices.Prism.Commands;
    
    public class SettingsDialogViewModel : INotifyPropertyChanged
    {
        private readonly IApplicationSettingsProvider _settingsProvider;
        private IEnumerable<CultureInfo> _supportedCultures;
        private CultureInfo _selectedCulture;
        private bool _checkForBetaUpdates;
        private bool _checkForUpdatesOnStartUp;

        public event PropertyChangedEventHandler PropertyChanged;
        private readonly DelegateCommand _okCommand;
        private readonly DelegateCommand _changeProxyCommand;
        private readonly IDialogService _dialogService;
        private bool _isDataChanged;
        private string _userName;
        private ThemeNames _selectedTheme;

        public SettingsDialogViewModel(IApplicationSettingsProvider settingsProvider, IDialogService dialogService)
        {
            if (settingsProvider == null)
            {
                throw new ArgumentNullException("settingsProvider");
            }

            _dialogService = dialogService;
            _settingsProvider = settingsProvider;
            _checkForBetaUpdates = settingsProvider.Settings.CheckBetaChannel;
            _checkForUpdatesOnStartUp = settingsProvider.Settings.CheckUpdateonStartUp;
            // OK is enabled once anything has changed since construction, or when the user name
            // holds a non-whitespace character. For example, a saved name of "  " with no edits
            // leaves OK disabled. The null check keeps Trim from throwing on a missing name.
            _okCommand = new DelegateCommand(OnOk, () => (_isDataChanged || (UserName != null && !string.IsNullOrEmpty(UserName.Trim()))));
            _changeProxyCommand = new DelegateCommand(ChangeProxy);
            // This must follow the creation of _okCommand, because the setters it triggers call
            // RaiseCanExecuteChanged on that command.
            InitializeCultures(settingsProvider.Settings.Language);
            UserName = settingsProvider.Settings.UserName;
            Themes = new List<ThemeNames> { ThemeNames.LightBlueTheme, ThemeNames.DarkTheme };
            SelectedTheme = _settingsProvider.Settings.Theme;
            // The property setters above already called OnDataChanged, so resetting the flag here
            // means only later edits count as changes.
            _isDataChanged = false;
        }


        public string InfoMessage
        {
            get
            {
                // A saved language that is empty or not supported counts as unchanged when the
                // selection equals the culture InitializeCultures falls back to.
                var isCultureUnchanged = _selectedCulture.Name == GetCultureToSelect(_settingsProvider.Settings.Language).Name;
                var isThemeUnchanged = _selectedTheme == _settingsProvider.Settings.Theme;

                // Returns the localized restart notice when either value differs from the saved
                // one, otherwise null.
                return !isCultureUnchanged || !isThemeUnchanged ? Resources.RestartRequired : null;
            }
        }

        public bool IsNeedCheckUpdate {
            get
            {
                // True once any edit or the proxy dialog has happened after construction, even if
                // the value was set back to its original.
                return _isDataChanged;
            }
        }
        public IEnumerable<CultureInfo> SupportedCultures
        {
            get { return _supportedCultures; }
            set
            {
                _supportedCultures = value;
                this.NotifyOfPropertyChanged(() => SupportedCultures);
            }
        }

        public CultureInfo SelectedCulture
        {
            get { return _selectedCulture; }
            set
            {
                _selectedCulture = value;
                this.NotifyOfPropertyChanged(() => SelectedCulture);
                // The culture feeds InfoMessage, so bound views are told to read the message
                // again.
                this.NotifyOfPropertyChanged(() => InfoMessage);
                OnDataChanged();
            }
        }

        public IEnumerable<ThemeNames> Themes { get; set; }
        
        public ThemeNames SelectedTheme
        {
            get { return _selectedTheme; }
            set
            {
                _selectedTheme = value;
                NotifyOfPropertyChanged(() => SelectedTheme);
                NotifyOfPropertyChanged(() => InfoMessage);
                OnDataChanged();
            }
        }

        public string UserName
        {
            get { return _userName; }
            set
            {
                _userName = value;
                NotifyOfPropertyChanged(() => UserName);
                OnDataChanged();
            }
        }

        /// <summary>
        /// Проверка показа проверки обновлений
        /// </summary>
        public bool CheckForUpdatesOnStartUp
        {
            get { return _checkForUpdatesOnStartUp; }
            set
            {
                _checkForUpdatesOnStartUp = value;
                this.NotifyOfPropertyChanged(() => CheckForUpdatesOnStartUp);
                OnDataChanged();
            }
        }

        /// <summary>
        /// Проверка показа на бетаверсии
        /// </summary>
        public bool CheckForBetaUpdates
        {
            get { return _checkForBetaUpdates; }
            set
            {
                _checkForBetaUpdates = value;
                this.NotifyOfPropertyChanged(() => CheckForBetaUpdates);
                OnDataChanged();
            }
        }

        public ICommand OkCommand
        {
            get { return _okCommand; }
        }

        
        public ICommand ChangeProxyCommand
        {
            get { return _changeProxyCommand; }
        }

        private void InitializeCultures(string language)
        {
            // Must be assigned before GetCultureToSelect runs, because that method searches this
            // list.
            SupportedCultures = ApplicationCultureInfo.GetSupportedCultures();
            SelectedCulture = GetCultureToSelect(language);
        }

        private CultureInfo GetCultureToSelect(string language)
        {
            // Matching uses the exact culture Name. A saved language that is empty or not in the
            // list, such as one missing from the supported set, falls back to the current culture
            // chosen from the supported ones.
            var isSavedLanguageSupported = !string.IsNullOrEmpty(language) && SupportedCultures.Any(x => x.Name == language);
            return isSavedLanguageSupported
                                  ? SupportedCultures.First(x => x.Name == language)
                                  : ApplicationCultureInfo.GetCurrentCultureFromSupported();
        }
        
        private void OnOk()
        {
            // All values are written before SaveSettings, and Saved is raised last, so the view
            // closes only after the settings are stored.
            _settingsProvider.Settings.Theme = SelectedTheme;
            _settingsProvider.Settings.Language = SelectedCulture.Name;
            _settingsProvider.Settings.UserName = UserName;
            _settingsProvider.Settings.CheckBetaChannel = CheckForBetaUpdates;
            _settingsProvider.Settings.CheckUpdateonStartUp = CheckForUpdatesOnStartUp;
            _settingsProvider.SaveSettings();
            Saved?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Raised after OK has saved the settings, so the view can close with a positive result.
        /// </summary>
        public event EventHandler Saved;

        private void ChangeProxy()
        {
            // Comparing with true treats both false and null as cancelled, so the connect-dialog
            // event runs only on confirmation.
            if (_dialogService.ShowInternetProxySettingsDialog() == true)
            {
                _dialogService.OnClickSubmitOnConnectDialogEvent();
            }
            // Counts as a change whether or not the proxy dialog was confirmed.
            OnDataChanged();
        }

        private void OnDataChanged()
        {
            _isDataChanged = true;
            // Makes bound buttons re-run the OK predicate now that _isDataChanged is true.
            _okCommand.RaiseCanExecuteChanged();
        }

        private void NotifyOfPropertyChanged<T>(System.Linq.Expressions.Expression<Func<T>> property)
        {
            this.NotifyOfPropertyChanged(property, PropertyChanged);
        }
    }
}
