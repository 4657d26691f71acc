using System;
using System.Collections.Generic;
using Welletec.Pilot.Common;
using Welletec.Pilot.XpsRender.Compare;
using IContextThreadDispatcher = Welletec.Pilot.Common.IContextThreadDispatcher;

namespace Welletec.Pilot.PilotPDF
{
    /// <summary>
    /// Shows the application's dialogs. Methods returning bool? follow the WPF dialog result
    /// convention, where true means the dialog was accepted.
    /// </summary>
    public interface IDialogService
    {
        event EventHandler<EventArgs> ClickSubmitOnConnectDialogEvent;

        void OnClickSubmitOnConnectDialogEvent();

        bool? ShowGeneralSettingsDialog();

        bool? ShowInternetProxySettingsDialog();

		/// <summary>
		/// The chosen path is returned through filePath, so callers should read it only when the
		/// result is true.
		/// </summary>
		bool? ShowSaveFileDialog(string fileName, string directory, out string filePath, string filter, string title);

        bool? ShowOpenFileDialog(string title, string filter, out string filePath);

        bool? ShowOpenDirectoryDialog(string title, out string directory);

        /// <summary>
        /// This overload allows more than one file to be picked, and every chosen path is returned
        /// through filePaths.
        /// </summary>
        bool? ShowOpenFileDialog(string title, string filter, string initialDirectory, out List<string> filePaths);

		void ShowException(Exception exception);

		void ShowError(string message, string processName = null, object additionalContent = null);

        bool? ShowAboutDialog();

        bool? ShowSaveChangesConfirmation(string filename);

        /// <summary>
        /// A three-way answer where true is yes, null is no and false is cancel, so callers must
        /// handle all three.
        /// </summary>
        bool? ShowActionConfirmationDialogWithCancel(string title, string message, string yesButtonCaption, string noButtonCaption, string cancelButtonCaption);

        bool? ShowQuestion(string title, string message, string yesButtonCaption, string noButtonCaption);

        void ShowHelp();

		bool? ShowUserNameSelectionDialog();

        /// <summary>
        /// The isRetry flag tells the dialog that an earlier password for the same file was already
        /// tried.
        /// </summary>
        bool? ShowPasswordDialog(string fileName, bool isRetry, out string password);

        bool? ShowCompareDocumentsDialog(string fileFilter, ICompareMode compareMode, out string firstDocumentPath, out string secondDocumentPath);

        bool? ShowRolePickerDialog(IEnumerable<Role> roles, out string result);

        /// <summary>
        /// Dispatcher for the UI thread, used to run dialog calls that start on other threads.
        /// </summary>
        IContextThreadDispatcher UiThreadDispatcher { get; }
    }
}
