/*
 * Every member is virtual, so a test subclass overrides just the dialogs it records or answers.
 * ComposeTests, DocumentSaveTests and ExceptionHandlerTests each derive their own fake from it.
 * The connect event and the dispatcher are the only members that do not throw.
 */
using System;
using System.Collections.Generic;
using Welletec.Pilot.Common;
using Welletec.Pilot.XpsRender.Compare;

namespace Welletec.Pilot.PilotPDF.Tests
{
    /// <summary>
    /// Test double of the program's dialog service: each test overrides the dialogs it expects; any
    /// other dialog fails the test.
    /// </summary>
    internal class DialogServiceDouble : IDialogService
    {
        /// <summary>
        /// The empty accessors accept subscriptions but keep no handler, so the event can never
        /// reach a subscriber.
        /// </summary>
        public event EventHandler<EventArgs> ClickSubmitOnConnectDialogEvent { add { } remove { } }
        /// <summary>
        /// Returns null instead of throwing; ComposeTests overrides it to supply its own queued
        /// dispatcher.
        /// </summary>
        public virtual IContextThreadDispatcher UiThreadDispatcher => null;
        public virtual void OnClickSubmitOnConnectDialogEvent() => throw new NotSupportedException();
        public virtual bool? ShowGeneralSettingsDialog() => throw new NotSupportedException();
        public virtual bool? ShowInternetProxySettingsDialog() => throw new NotSupportedException();
        /// <summary>
        /// A throw expression satisfies the out parameter because the method never returns
        /// normally; DocumentSaveTests overrides this one to record the filter and return a preset
        /// path.
        /// </summary>
        public virtual bool? ShowSaveFileDialog(string fileName, string directory, out string filePath, string filter, string title) => throw new NotSupportedException();
        /// <summary>
        /// This single-path overload stays distinct from the list overload below, which takes an
        /// initial folder; ComposeTests overrides only the list form.
        /// </summary>
        public virtual bool? ShowOpenFileDialog(string title, string filter, out string filePath) => throw new NotSupportedException();
        public virtual bool? ShowOpenDirectoryDialog(string title, out string directory) => throw new NotSupportedException();
        public virtual bool? ShowOpenFileDialog(string title, string filter, string initialDirectory, out List<string> filePaths) => throw new NotSupportedException();
        public virtual void ShowException(Exception exception) => throw new NotSupportedException();
        /// <summary>
        /// The optional process name and extra content let ExceptionHandlerTests check what
        /// accompanies a certificate error.
        /// </summary>
        public virtual void ShowError(string message, string processName = null, object additionalContent = null) => throw new NotSupportedException();
        public virtual bool? ShowAboutDialog() => throw new NotSupportedException();
        /// <summary>
        /// DocumentSaveTests overrides this to count prompts, returning true for yes, null for no
        /// and false for cancel.
        /// </summary>
        public virtual bool? ShowSaveChangesConfirmation(string filename) => throw new NotSupportedException();
        public virtual bool? ShowActionConfirmationDialogWithCancel(string title, string message, string yes, string no, string cancel) => throw new NotSupportedException();
        public virtual bool? ShowQuestion(string title, string message, string yes, string no) => throw new NotSupportedException();
        public virtual void ShowHelp() => throw new NotSupportedException();
        public virtual bool? ShowUserNameSelectionDialog() => throw new NotSupportedException();
        public virtual bool? ShowPasswordDialog(string fileName, bool isRetry, out string password) => throw new NotSupportedException();
        public virtual bool? ShowCompareDocumentsDialog(string fileFilter, ICompareMode compareMode, out string first, out string second) => throw new NotSupportedException();
        public virtual bool? ShowRolePickerDialog(IEnumerable<Role> roles, out string result) => throw new NotSupportedException();
    }
}
