/*
 * Holds the state of a password prompt for one file: the file name, whether this is a repeated
 * attempt, and the password typed so far.
 */
using Welletec.Pilot.VisualElements.Tools;


namespace Welletec.Pilot.PilotPDF.Dialogs.PasswordDialog
{
    public class PasswordViewModel : PropertyChangedBase
    {
        private bool _isRetry;
        private string _password = string.Empty;

        internal PasswordViewModel(string fileName)
        {
            FileName = fileName;
        }

        public string FileName { get; }

        public bool IsRetry
        {
            get => _isRetry;
            set
            {
                _isRetry = value;
                NotifyOfPropertyChange(nameof(IsRetry));
            }
        }

        public string Password
        {
            get => _password;
            set
            {
                _password = value;
                NotifyOfPropertyChange(nameof(Password));
                NotifyOfPropertyChange(nameof(IsOkEnabled));
            }
        }

        /// <summary>
        /// Any non-empty password enables OK, including whitespace only. The Password setter raises
        /// this change because it is derived from Password.
        /// </summary>
        public bool IsOkEnabled => !string.IsNullOrEmpty(Password);
    }
}
