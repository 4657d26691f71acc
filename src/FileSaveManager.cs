/*
 * Decides whether and where the current document is written to disk, based on the file saver's
 * pending edits. SaveFile writes in place to the opened file unless there is none or it was
 * converted; in those cases it falls back to a Save As dialog. CheckToSaveChanges asks the user
 * before pending edits would be dropped, and then takes the same route. Every write goes through
 * the private SaveFile(path), which has the file saver apply its pending changes to the document
 * context. It then copies the resulting source stream to disk, retitles the document and clears
 * the converted flag.
 */
using System.IO;
using System.Windows;
using Welletec.Pilot.XpsRender.Annotations;
using Welletec.Pilot.XpsRender.BarcodeLabels;
using Welletec.Pilot.XpsRender.Signatures;
using Welletec.Pilot.PilotPDF.Properties;
using Welletec.Pilot.Common;
using Welletec.Pilot.Updater.Interface;
using Welletec.Pilot.XpsRender.Tools;

namespace Welletec.Pilot.PilotPDF
{
    internal class FileSaveManager : IFileSaverManager
    {
        /// <summary>
        /// Holds the pending edits; it is reset after a completed save, so CheckToSaveChanges then
        /// finds nothing pending.
        /// </summary>
        private IFileSaver _fileSaver;
        private readonly ISavableContentHost _contentHost;
        private readonly IDialogService _dialogService;
        /// <summary>
        /// Defaults to FileSystemImpl and can be replaced through InjectFileSystem; within this
        /// class it is read only by the existence check in ShowSaveChangesDialog.
        /// </summary>
        private IFileSystem _fileSystem;

        public FileSaveManager(IFileSaver fileSaver, ISavableContentHost contentHost, IDialogService dialogService)
        {
            _fileSaver = fileSaver;
            _contentHost = contentHost;
            _dialogService = dialogService;
            _fileSystem = new FileSystemImpl();
        }

        public void InjectFileSystem(IFileSystem fileSystem)
        {
            _fileSystem = fileSystem;
        }

        public void SaveFile()
        {
            // A converted file is never overwritten in place: it takes the Save As route, so the
            // user chooses a new target.
            if (_contentHost.GetCurrentOpenedFile() != null && !_contentHost.IsConvertedFile)
            {
                SaveFile(_contentHost.GetCurrentOpenedFile());
                _fileSaver.Reset();
            }
            else
            {
                // Reset runs only on true; cancelling keeps the pending edits, so they can still
                // be saved later.
                if (SaveFileAs() == true)
                    _fileSaver.Reset();
            }
        }

        private void SaveFile(string filepath)
        {
            // The target is opened first, so a locked file fails before Process runs; it is cut to
            // the new length only after the copy, so an exception in Process leaves it as it was.
            using (FileStream outFile = File.Open(filepath, FileMode.OpenOrCreate,
                                                  FileAccess.ReadWrite))
            {
                DocumentContext context = _contentHost.GetCurrentDocumentContext();
                // Passing true makes Process clear the saver's pending state as part of the write.
                _fileSaver.Process(context, true);
                context.GetStream(DocumentUsageArea.DocumentSource).CopyTo(outFile);
                // Truncation matters when an existing file was longer: a 10 KB file overwritten
                // with 8 KB of new data would otherwise keep 2 KB of old trailing bytes.
                outFile.SetLength(outFile.Position);

                _contentHost.SetCurrentDocumentTitle(filepath);
            }
            // After a write to a chosen path the document counts as an ordinary file, so the next
            // SaveFile overwrites it in place.
            _contentHost.IsConvertedFile = false;
        }
        public bool? SaveFileAs()
        {
            var filepath = _contentHost.GetCurrentOpenedFile();
            string saveFilePath;
            // The dialog opens on the current file's name and folder; any result but true means
            // cancelled, and nothing is written.
            var res = _dialogService.ShowSaveFileDialog(Path.GetFileName(filepath), Path.GetDirectoryName(filepath), out saveFilePath,
                    GetSaveFilter(filepath), Constants.CursorPosition);
            if (res == true)
                SaveFile(saveFilePath);
            return res;
        }

        private static string GetSaveFilter(string filepath)
        {
            // Each filter is a single "description|pattern" entry.
            if (FileExtensionHelper.IsPdfAlike(filepath))
                return Resources.OpenDocumentPDFDocuments + @"|*.pdf";
            return Resources.OpenDocumentXPSDocuments + @"|*.xps";
        }

        private bool? ShowSaveChangesDialog()
        {
            // Any answer other than true is returned as is, with nothing saved. On true, an
            // in-place save keeps true, while Save As replaces it with that dialog's result, so a
            // cancelled Save As reports non-true.
            var dialogResult = _dialogService.ShowSaveChangesConfirmation(_contentHost.GetCurrentOpenedFile());
            if (dialogResult == true)
            {
                // Unlike SaveFile(), this also checks that the file exists on disk, so a path
                // whose file is gone falls back to Save As.
                if (_fileSystem.IsFileExists(_contentHost.GetCurrentOpenedFile()) && !_contentHost.IsConvertedFile)
                    SaveFile(_contentHost.GetCurrentOpenedFile());
                else
                {
                    dialogResult = SaveFileAs();
                }
            }
            return dialogResult;
        }

        public bool? CheckToSaveChanges()
        {
            // Null means there is nothing to ask: no document is open or no pending change is
            // recorded. Otherwise the caller gets the dialog's answer.
            if (_contentHost.GetCurrentDocumentContext() == null)
                return null;
            if (_fileSaver.HasRotation || _fileSaver.HasSignatures || _fileSaver.HasAnnotationsToSave ||
                _fileSaver.HasGraphicLayerElementsToSave || _fileSaver.HasTextLabelsToSave || _fileSaver.HasBarcodeToSave)
                return ShowSaveChangesDialog();
            return null;
        }
    }
}
