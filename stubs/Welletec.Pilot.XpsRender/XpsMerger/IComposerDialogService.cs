// Stand-in for Welletec.Pilot.XpsMerger's IComposerDialogService (the maker's library is not
// available): the dialogs the composer needs from its host.
using System;
using System.Collections.Generic;
using Welletec.Pilot.Common;

namespace Welletec.Pilot.XpsMerger
{
    public interface IComposerDialogService
    {
        IContextThreadDispatcher UiThreadDispatcher { get; }

        void OnUiThread(Action action);

        bool? ShowSaveFileDialog(string fileName, string directory, out string filePath, string filter, string title);

        bool? ShowOpenFileDialog(string title, string filter, string initialDirectory, out List<string> filePaths);

        void ShowError(string message);
    }
}
