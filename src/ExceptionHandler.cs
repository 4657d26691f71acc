/*
 * Turns an exception into a user dialog. Reflection wrappers are unwrapped first. A missing
 * signing certificate gets a dedicated dialog, I/O and access errors show only their message, and
 * anything else goes to the full exception dialog.
 */
using System;
using System.IO;
using System.Reflection;
using Welletec.Pilot.VisualElements.Dialogs.ActionDialogs;
using Welletec.Pilot.XpsRender.Signatures;

namespace Welletec.Pilot.PilotPDF
{
    internal class ExceptionHandler
    {
        private readonly IDialogService _dialogService;

        public ExceptionHandler(IDialogService dialogService)
        {
            if (dialogService == null)
                throw new ArgumentNullException(nameof(dialogService));
            _dialogService = dialogService;
        }

        public void Process(Exception exception)
        {
            // Unwraps nested TargetInvocationExceptions, so reflection wrapping two levels deep
            // still shows the real cause.
            while (exception is TargetInvocationException && exception.InnerException != null)
                exception = exception.InnerException;

            if (ProcessCertificateExceptions(exception))
                return;

            if (exception is IOException)
            {
                _dialogService.ShowError(exception.Message);
                return;
            }
            if (exception is UnauthorizedAccessException)
            {
                _dialogService.ShowError(exception.Message);
                return;
            }

            // A certificate exception one level inside another exception still gets the
            // certificate dialog.
            var innerException = exception.InnerException;
            if (innerException != null && ProcessCertificateExceptions(innerException))
                return;

            _dialogService.ShowException(exception);
        }

        /// <summary>
        /// Returns true when the exception was shown here, so callers stop processing.
        /// </summary>
        private bool ProcessCertificateExceptions(Exception exception)
        {
            if (exception is CertificateNotFoundException)
            {
                var dialogContent = new NoSigningCertificateDialog();
                var noSigningCertificateException = exception as CertificateNotFoundException;
                _dialogService.ShowError(noSigningCertificateException.Message,
                    noSigningCertificateException.ProcessName, dialogContent);
                return true;
            }

            return false;
        }
    }
}
