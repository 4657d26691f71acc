// Stand-in for Welletec.Pilot.XpsMerger's FilesListPreviewModelBase (the maker's library is not
// available): the list of files to compose, in the order they were added. BuildToolbar makes the
// add command, which asks the dialog service for files and adds them.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using Microsoft.Practices.Prism.Commands;
using Welletec.Pilot.XpsRender.Merger;

namespace Welletec.Pilot.XpsMerger.ViewModels
{
    public abstract class FilesListPreviewModelBase
    {
        private readonly IComposerDialogService _dialogService;
        private readonly string _fileFilter;
        private readonly string _addCaption;
        private readonly DelegateCommand _generateDocumentCommand;

        protected FilesListPreviewModelBase(IComposerDialogService dialogService, DelegateCommand generateDocumentCommand,
            IDocumentContentProvider contentProvider, string fileFilter, string addCaption)
        {
            _dialogService = dialogService;
            _fileFilter = fileFilter;
            _addCaption = addCaption;
            _generateDocumentCommand = generateDocumentCommand;
        }

        public ObservableCollection<IFileInfo> Files { get; } = new ObservableCollection<IFileInfo>();

        public DelegateCommand AddFilesCommand { get; private set; }

        /// <summary>
        /// Appends the files in the given order.
        /// </summary>
        public void AddFiles(IEnumerable<string> filePaths)
        {
            foreach (var filePath in filePaths)
                Files.Add(new ComposerFile(filePath));
            _generateDocumentCommand?.RaiseCanExecuteChanged();
        }

        protected void BuildToolbar()
        {
            AddFilesCommand = new DelegateCommand(AskForFiles) { Caption = _addCaption, Hint = _addCaption };
        }

        private void AskForFiles()
        {
            var directory = Files.Count > 0 ? Path.GetDirectoryName(Files[Files.Count - 1].FilePath) : null;
            if (_dialogService.ShowOpenFileDialog(_addCaption, _fileFilter, directory, out var filePaths) == true && filePaths != null)
                AddFiles(filePaths);
        }
    }
}
