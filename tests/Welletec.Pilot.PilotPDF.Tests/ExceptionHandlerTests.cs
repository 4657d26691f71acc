/*
 * Tests how ExceptionHandler.Process chooses between showing an error message and showing the
 * exception dialog. IOException, UnauthorizedAccessException and FileNotFoundException reach
 * ShowError with their message text unchanged. That holds even for a FileNotFoundException found
 * inside nested TargetInvocationException wrappers. Other failures go to ShowException with the
 * wrapper removed. A CertificateNotFoundException found as the exception or an inner one shows its
 * message with its process name and a NoSigningCertificateDialog as extra content.
 * RecordingDialogs records every argument so the tests can compare them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Welletec.Pilot.Common;
using Welletec.Pilot.VisualElements.Dialogs.ActionDialogs;
using Welletec.Pilot.XpsRender.Compare;
using Welletec.Pilot.XpsRender.Signatures;
using Xunit;

namespace Welletec.Pilot.PilotPDF.Tests
{
    // App.ShowException hands every unhandled dispatcher exception to ExceptionHandler.Process.
    public class ExceptionHandlerTests
    {
        [Fact]
        public void FileAndAccessErrorsShowTheirMessageOthersTheExceptionDialog()
        {
            var dialogs = new RecordingDialogs();
            var handler = new ExceptionHandler(dialogs);
            // The "{0}" in the messages checks that they are shown as given and never used as a
            // format string.
            var failure = new InvalidOperationException("boom {0}");

            handler.Process(new IOException("disk {0}"));
            handler.Process(new UnauthorizedAccessException("denied"));
            // Two layers of TargetInvocationException are removed before the file error is
            // recognised.
            handler.Process(new TargetInvocationException(new TargetInvocationException(new FileNotFoundException("gone"))));
            handler.Process(new TargetInvocationException(failure));

            Assert.Equal(new[] { "disk {0}", "denied", "gone" }, dialogs.Errors);
            // The exception dialog gets the inner failure, not the TargetInvocationException
            // around it.
            Assert.Equal(new Exception[] { failure }, dialogs.Exceptions);
        }

        [Fact]
        public void MissingCertificateShowsItsDialogWithTheProcessName()
        {
            var dialogs = new RecordingDialogs();
            var handler = new ExceptionHandler(dialogs);

            handler.Process(new TargetInvocationException(new CertificateNotFoundException("no certificate", "Подписание")));
            // The certificate error is also found as the InnerException of a wrapper that is not a
            // TargetInvocationException.
            handler.Process(new InvalidOperationException("wrapped", new CertificateNotFoundException("still none", "Подписание")));

            Assert.Equal(new[] { "no certificate", "still none" }, dialogs.Errors);
            Assert.All(dialogs.ProcessNames, name => Assert.Equal("Подписание", name));
            Assert.All(dialogs.Contents, content => Assert.IsType<NoSigningCertificateDialog>(content));
            // A certificate error never reaches the exception dialog.
            Assert.Empty(dialogs.Exceptions);
        }

        /// <summary>
        /// Each ShowError call adds one entry to all three lists, so the lists stay aligned by
        /// index.
        /// </summary>
        private class RecordingDialogs : DialogServiceDouble
        {
            public readonly List<string> Errors = new List<string>();
            public readonly List<string> ProcessNames = new List<string>();
            public readonly List<object> Contents = new List<object>();
            public readonly List<Exception> Exceptions = new List<Exception>();

            public override void ShowException(Exception exception) => Exceptions.Add(exception);

            public override void ShowError(string message, string processName = null, object additionalContent = null)
            {
                Errors.Add(message);
                ProcessNames.Add(processName);
                Contents.Add(additionalContent);
            }
        }
    }
}
