/*
 * Adapts the application's IDialogService to the merger's IComposerDialogService by forwarding
 * each call. The file dialogs pass back the wrapped result and out values unchanged. OnUiThread
 * goes through the dispatcher's Invoke, while ShowError hands its work to BeginInvoke.
 */
using Welletec.Pilot.Common;
using Welletec.Pilot.XpsMerger;

namespace Welletec.Pilot.PilotPDF.Merger
{
    internal class ComposerDialogService : IComposerDialogService
    {
        private readonly IDialogService _dialogService;

        public ComposerDialogService(IDialogService dialogService)
        {
            _dialogService = dialogService;
        }

        public IContextThreadDispatcher UiThreadDispatcher => _dialogService.UiThreadDispatcher;

        public void OnUiThread(System.Action action)
        {
            _dialogService.UiThreadDispatcher.Invoke(action);
        }

        public bool? ShowSaveFileDialog(string fileName, string directory, out string filePath, string filter,
            string title)
        {
            return _dialogService.ShowSaveFileDialog(fileName, directory, out filePath, filter, title);
        }

        public bool? ShowOpenFileDialog(string title, string filter, string initialDirectory, out System.Collections.Generic.List<string> filePaths)
        {
            return _dialogService.ShowOpenFileDialog(title, filter, initialDirectory, out filePaths);
        }

        public void ShowError(string message)
        {
            // Only the message is supplied; the wrapped ShowError's two trailing arguments are
            // passed as null.
            _dialogService.UiThreadDispatcher.BeginInvoke(new System.Action(() => { _dialogService.ShowError(message, null, null); }));
        }
    }
}
