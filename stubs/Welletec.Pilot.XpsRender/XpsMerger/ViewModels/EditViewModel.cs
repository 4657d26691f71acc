// Stand-in for Welletec.Pilot.XpsMerger's EditViewModel (the maker's library is not available): the
// composer's page editor and preview. Plain stand-in.
using Welletec.Pilot.Common;
using Welletec.Pilot.ProjectionsRepository;
using Welletec.Pilot.XpsRender.Merger;
using Welletec.Pilot.XpsRender.Printer;
using Welletec.Pilot.XpsRender.Tools;

namespace Welletec.Pilot.XpsMerger.ViewModels
{
    public class EditViewModel
    {
        public EditViewModel(IComposerDialogService dialogService, FilesListPreviewModelBase filesList,
            ExceptionInvoker exceptionInvoker, UsualPrintDialogFactory printDialogFactory, IMergeSettings settings,
            DummyExtensionService extensionService, IDocumentContentProvider contentProvider, IProgressHandler progressHandler,
            IProjectionsRepository repository, IComposedDocumentReceiver receiver)
        {
        }
    }
}
