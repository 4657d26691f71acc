/*
 * Assembles the composer. The public constructor wraps the dialog service and creates a progress
 * handler. The private constructor wires a file list and an editor to a shared content provider
 * and hands both to the base class. The same progress handler goes to the base and the editor, and
 * it is kept so that Dispose can release it.
 */
using Welletec.Pilot.Common;
using Welletec.Pilot.ProjectionsRepository;
using Welletec.Pilot.XpsMerger;
using Welletec.Pilot.XpsMerger.ViewModels;
using Welletec.Pilot.XpsRender.Merger;
using Welletec.Pilot.XpsRender.Printer;
using Welletec.Pilot.XpsRender.Tools;

namespace Welletec.Pilot.PilotPDF.Merger
{
    public class ComposerViewModel : MergerViewModelBase
    {
        private readonly ComposeProgressHandler _progressHandler;

        public ComposerViewModel(IDialogService dialogService, string fileFilter)
            : this(new ComposerDialogService(dialogService), new ComposeProgressHandler(), fileFilter)
        {
        }

        private ComposerViewModel(ComposerDialogService dialogService, ComposeProgressHandler progressHandler, string fileFilter)
            : base(dialogService, progressHandler)
        {
            _progressHandler = progressHandler;

            // A single provider serves both the list and the editor, so both read documents the
            // same way.
            var contentProvider = new ViewerContentProvider();
            var list = new ComposerFilesList(dialogService, GenerateDocumentCommand, contentProvider, fileFilter);
            var edit = new EditViewModel(dialogService, list, new ExceptionInvoker(),
                new UsualPrintDialogFactory(), new ComposeSettings(), new DummyExtensionService(true),
                contentProvider, progressHandler, null, null);
            SetModels(list, edit);
        }

        public override void Dispose()
        {
            base.Dispose();
            // The handler is created by this class, so this class disposes it, after base.Dispose.
            _progressHandler.Dispose();
        }
    }
}
