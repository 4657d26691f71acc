/*
 * Checks two parts of the composer that ComposerViewModel would otherwise wire up. The file list
 * takes files passed in directly, then appends whatever the open-file dialog returns, keeping that
 * order. Its content provider streams a listed file's original bytes. The composer dialog service
 * posts errors through the dispatcher's BeginInvoke, so they appear only once the queue runs,
 * while OnUiThread work finishes before the call returns. Each test gets its own temporary folder,
 * made in the constructor and deleted in Dispose. The nested Queue and Dialogs classes stand in
 * for the UI dispatcher and the dialogs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Practices.Prism.Commands;
using Welletec.Pilot.Common;
using Welletec.Pilot.PilotPDF.Merger;
using Welletec.Pilot.XpsRender.Compare;
using Welletec.Pilot.XpsRender.Merger;
using Xunit;

namespace Welletec.Pilot.PilotPDF.Tests
{
    // ComposerViewModel itself needs PresentationFramework (ComposeSettings' alignment enums), so
    // its parts are built here the way its constructor builds them.
    public class ComposeTests : IDisposable
    {
        /// <summary>
        /// The "N" format gives the Guid as 32 hex digits without hyphens. xUnit builds a new
        /// instance for every test, so each test writes into a folder of its own.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "compose-tests-" + Guid.NewGuid().ToString("N"));

        public ComposeTests()
        {
            Directory.CreateDirectory(_folder);
        }

        public void Dispose()
        {
            // The recursive flag lets the delete succeed even though the test has written files
            // into the folder.
            Directory.Delete(_folder, true);
        }

        [Fact]
        public void FilesFromTheLaunchKeyAndTheAddButtonReachTheListInOrder()
        {
            var files = new[] { "a.pdf", "b.xps", "c.pdf" }.Select(name => Path.Combine(_folder, name)).ToArray();
            // Each file holds its own name as text, so a stream read back later shows which file
            // it came from.
            foreach (var file in files)
                File.WriteAllText(file, Path.GetFileName(file));
            // The open dialog will answer with only the third file, c.pdf.
            var dialogs = new Dialogs { OpenAnswer = new List<string> { files[2] } };
            var contentProvider = new ViewerContentProvider();
            var list = new ComposerFilesList(new ComposerDialogService(dialogs), new DelegateCommand(() => { }), contentProvider, "filter");

            // `--compose a b` reaches the list through MainViewModel.AddToComposer; the add button
            // then asks the dialog service for more.
            list.AddFiles(new[] { files[0], files[1] });
            // The command asks Dialogs.ShowOpenFileDialog for more files and appends OpenAnswer
            // after the two already added, giving a, b, c.
            list.AddFilesCommand.Execute();

            // Compares full paths in order; a file added twice or out of order would fail here.
            Assert.Equal(files, list.Files.Select(file => file.FilePath));
            // Files[1] is b.xps, and the Original strategy returns its bytes unchanged, which are
            // the text "b.xps".
            using (var reader = new StreamReader(contentProvider.GetStream(list.Files[1], DocumentContentStrategy.Original)))
                Assert.Equal("b.xps", reader.ReadToEnd());
        }

        [Fact]
        public void ComposerErrorsAreQueuedToTheUiThreadAndUiWorkWaits()
        {
            var dialogs = new Dialogs();
            var service = new ComposerDialogService(dialogs);
            var ranOnUiThread = false;

            // The error goes to Queue.BeginInvoke, which only stores it, so Errors is still empty
            // at the next assert.
            service.ShowError("failed");
            Assert.Empty(dialogs.Errors);
            // Runs through the dispatcher too, yet the flag is set before the call returns, so
            // this work does not wait behind the queued error.
            service.OnUiThread(() => ranOnUiThread = true);
            Assert.True(ranOnUiThread);

            // Running the stored actions is what finally reaches Dialogs.ShowError.
            dialogs.Queue.RunQueued();
            Assert.Equal(new[] { "failed" }, dialogs.Errors);
        }

        /// <summary>
        /// Invoke runs an action at once, and BeginInvoke only stores it. RunQueued runs the stored
        /// actions in the order they were added and does not clear the list, so a second call would
        /// run them again.
        /// </summary>
        private class Queue : IContextThreadDispatcher
        {
            private readonly List<Action> _queued = new List<Action>();

            public void Invoke(Action action) => action();

            public void BeginInvoke(Action action) => _queued.Add(action);

            public void RunQueued() => _queued.ForEach(action => action());
        }

        /// <summary>
        /// Overrides only the dispatcher, ShowError and the multi-file open dialog; any other
        /// dialog still throws NotSupportedException from DialogServiceDouble.
        /// </summary>
        private class Dialogs : DialogServiceDouble
        {
            public readonly Queue Queue = new Queue();
            public readonly List<string> Errors = new List<string>();
            public List<string> OpenAnswer;

            public override IContextThreadDispatcher UiThreadDispatcher => Queue;

            public override void ShowError(string message, string processName = null, object additionalContent = null) => Errors.Add(message);

            /// <summary>
            /// Ignores title, filter and folder and reports success with OpenAnswer, which is null
            /// unless a test sets it.
            /// </summary>
            public override bool? ShowOpenFileDialog(string title, string filter, string initialDirectory, out List<string> filePaths)
            {
                filePaths = OpenAnswer;
                return true;
            }
        }
    }
}
