// Stand-in for Welletec.Pilot.XpsRender's XpsPreviewModel (the maker's library is not available): a
// document preview with its remarks, signatures and toolbar. Plain stand-in: renders nothing; Show
// makes the annotation builder of the shown document through the host's annotation factory (the
// annotation handler keeps it) and shows the document in its render view model.
using Microsoft.Practices.Prism.Commands;
using Welletec.Pilot.Common;
using Welletec.Pilot.DocumentComparer.Compare;
using Welletec.Pilot.ProjectionsRepository;
using Welletec.Pilot.XpsRender.Annotations;
using Welletec.Pilot.XpsRender.Annotations.Interfaces;
using Welletec.Pilot.XpsRender.BarcodeLabels;
using Welletec.Pilot.XpsRender.External;
using Welletec.Pilot.XpsRender.GraphicLayer;
using Welletec.Pilot.XpsRender.Printer;
using Welletec.Pilot.XpsRender.Sdk;
using Welletec.Pilot.XpsRender.Signatures;
using Welletec.Pilot.XpsRender.Tools;

namespace Welletec.Pilot.XpsRender
{
    public class XpsPreviewModel
    {
        private readonly AnnotationHandler _annotationHandler;
        private readonly IAnnotationProxy _annotationProxy;
        private readonly IRenderHostApp _host;
        private IAnnotationFactory _annotationFactory;
        private DocumentContext _shownContext;

        public XpsPreviewModel(AnnotationHandler annotationHandler, SignatureHandler signatureHandler,
            UsualPrintDialogFactory printDialogFactory, IAnnotationProxy annotationProxy, IRenderHostApp host,
            ICompareManager compareManager, IAccessChecker accessChecker, DefaultHandlerReciever handlerReciever,
            ClientFeatures clientFeatures, DefaultLongProcessDialogManager longProcessDialogManager,
            EmptySdkRenderCommandsExtender sdkRenderCommandsExtender, IProjectionsRepository repository,
            DummyExtensionService extensionService, DummyClientCommandProvider clientCommandProvider, bool isFullscreen)
        {
            _annotationHandler = annotationHandler;
            _annotationProxy = annotationProxy;
            _host = host;
            AnnotationViewModel = new AnnotationViewModel();
            XpsRenderViewModel = new XpsRenderViewModel(() => _host?.GetDispatcher());
            PrintCommand = new DelegateCommand(() => { }, () => _shownContext != null);
        }

        public IAnnotationHandler AnnotationHandler => _annotationHandler;

        public AnnotationViewModel AnnotationViewModel { get; }

        public XpsRenderViewModel XpsRenderViewModel { get; }

        public bool IsReadOnly { get; set; }

        public DelegateCommand PrintCommand { get; }

        public void AddUpdateMask(EUpdateFlag flag)
        {
        }

        public void SetRotationSaver(IRotationSaver rotationSaver)
        {
        }

        public void SetFactories(ISignatureFactory signatureFactory, IAnnotationFactory annotationFactory,
            IBarcodeLabelsFactory barcodeLabelsFactory, IGraphicLayerFactory graphicLayerFactory, string documentName)
        {
            _annotationFactory = annotationFactory;
        }

        public void Show(DocumentContext context)
        {
            _shownContext = context;
            if (_annotationFactory != null && _annotationHandler != null)
            {
                _annotationHandler.AnnotationBuilder = _annotationFactory.GetBuilder(null, _annotationProxy, context);
            }
            XpsRenderViewModel.Show(context, RenderMode.DocumentChanged);
        }

        public void Clear(bool isFinal)
        {
            _shownContext = null;
            if (_annotationHandler != null)
                _annotationHandler.AnnotationBuilder = null;
        }
    }
}
