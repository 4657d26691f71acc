// Stand-in for Welletec.Pilot.XpsMerger's MergerViewModelBase (the maker's library is not
// available): the composer with its files list and edit model. Plain stand-in: composes nothing;
// GenerateDocumentCommand can run once files are listed.
using System;
using Microsoft.Practices.Prism.Commands;
using Welletec.Pilot.XpsRender.Merger;

namespace Welletec.Pilot.XpsMerger.ViewModels
{
    public abstract class MergerViewModelBase : IDisposable
    {
        protected MergerViewModelBase(IComposerDialogService dialogService, IProgressHandler progressHandler)
        {
            GenerateDocumentCommand = new DelegateCommand(() => { }, () => FilesListPreviewModel?.Files.Count > 0);
        }

        public DelegateCommand GenerateDocumentCommand { get; }

        public FilesListPreviewModelBase FilesListPreviewModel { get; private set; }

        protected void SetModels(FilesListPreviewModelBase filesListPreviewModel, EditViewModel editViewModel)
        {
            FilesListPreviewModel = filesListPreviewModel;
            GenerateDocumentCommand.RaiseCanExecuteChanged();
        }

        public virtual void Dispose()
        {
        }
    }
}
