/*
 * Lets the user edit the user name kept in application settings. OK writes the name back, saves
 * the settings and then raises Saved.
 */
using System;
using System.Windows.Input;
using Welletec.Pilot.VisualElements.Tools;
using Microsoft.Practices.Prism.Commands;


namespace Welletec.Pilot.PilotPDF.Dialogs.UserNameSelectionDialog
{
    class UserNameSelectionViewModel : PropertyChangedBase
    {
        private readonly IApplicationSettingsProvider _settingsProvider;
        private string _userName;

        private readonly DelegateCommand _okCommand;

        internal UserNameSelectionViewModel(IApplicationSettingsProvider settingsProvider)
        {
            _settingsProvider = settingsProvider;

            // OK is allowed only for a name with some non-whitespace character, so "  " is
            // rejected. OnOk still stores UserName untrimmed, keeping any surrounding spaces.
            _okCommand = new DelegateCommand(OnOk, () => UserName != null && !string.IsNullOrEmpty(UserName.Trim()));

            // This is set after the command exists because the setter calls RaiseCanExecuteChanged
            // on it. The dialog starts with the stored name.
            UserName = settingsProvider.Settings.UserName;
        }

        private void OnOk()
        {
            _settingsProvider.Settings.UserName = UserName;
            _settingsProvider.SaveSettings();
            Saved?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Raised after OK has stored the name, so the view can close with a positive result.
        /// </summary>
        public event EventHandler Saved;

        public string UserName
        {
            get => _userName;
            set
            {
                _userName = value;
                NotifyOfPropertyChange(nameof(UserName));
                _okCommand.RaiseCanExecuteChanged();
            }
        }

        public ICommand OkCommand => _okCommand;
    }
}
