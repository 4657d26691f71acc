/*
 * Supplies the composer's file list: it passes the add-document caption from the resources to the
 * shared list base class, then builds its toolbar after the base constructor has run.
 */
using Welletec.Pilot.XpsMerger;
using Welletec.Pilot.XpsMerger.ViewModels;
using Welletec.Pilot.XpsRender.Merger;
using Microsoft.Practices.Prism.Commands;
using Welletec.Pilot.PilotPDF.Properties;

namespace Welletec.Pilot.PilotPDF.Merger
{
    internal class ComposerFilesList : FilesListPreviewModelBase
    {
        public ComposerFilesList(IComposerDialogService dialogService, DelegateCommand generateDocumentCommand,
            IDocumentContentProvider contentProvider, string fileFilter)
            : base(dialogService, generateDocumentCommand, contentProvider, fileFilter, Resources.ComposeAddDocument)
        {
            BuildToolbar();
        }

    }
}
