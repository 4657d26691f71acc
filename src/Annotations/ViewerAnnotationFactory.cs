/*
 * Creates the annotation objects for a viewer whose annotations are held by an embedded builder
 * and saved through a file saver. GetBuilder hands the new builder to a proxy that accepts one,
 * which that proxy's edit checks rely on. GetManager wires one adorner layer into a service
 * helper, a chat manager and an adorner helper, builds the AnnotationManager from them and keeps
 * it. GetModifier builds on the manager kept by the latest GetManager call, so it belongs after
 * GetManager.
 */
using System.Windows.Documents;
using Welletec.Pilot.Common;
using Welletec.Pilot.Common.Annotations.Filters;
using Welletec.Pilot.XpsRender.Annotations;
using Welletec.Pilot.XpsRender.Annotations.Chat;
using Welletec.Pilot.XpsRender.Annotations.Interfaces;
using Welletec.Pilot.XpsRender.Sdk;
using Welletec.Pilot.XpsRender.Signatures;
using Welletec.Pilot.XpsRender.Tools;
using Welletec.Pilot.XpsRender.Viewer;

namespace Welletec.Pilot.PilotPDF.Annotations
{
    class ViewerAnnotationFactory : IAnnotationFactory
    {
        private readonly IFileSaver _fileSaver;
        private readonly IDialogService _dialogService;
        private AnnotationAdornerHelper _adornerHelper;
        private AnnotationManager _annotationManager;

        public ViewerAnnotationFactory(IFileSaver fileSaver, IDialogService dialogService)
        {
            _fileSaver = fileSaver;
            _dialogService = dialogService;
        }

        public IAnnotationManager GetManager(IDocumentViewer documentViewerEx, IAnnotationProxy annotationsProxy, IAccessChecker accessChecker, DocumentContext context, IAnnotationBuilder builder, ISdkRenderHandler sdkRenderHandler, AnnotationsListContextMenuDirector contextMenuDecorator)
        {
            // The adorner layer is looked up from the scroll viewer's content, cast to
            // FrameworkElement. The service helper and the adorner helper share this one layer.
            var adornerLayer = AdornerLayer.GetAdornerLayer((System.Windows.FrameworkElement)documentViewerEx.DocumentScrollViewer.Content);
            var annotationServiceHelper = new AnnotationServiceHelper(documentViewerEx as DocumentViewerEx, adornerLayer,
                builder, null, annotationsProxy);

            var annotationChatManager = new AnnotationChatManager(annotationsProxy, accessChecker, null, builder,
                _dialogService.UiThreadDispatcher);

            // The adorner helper gets a PredefinedAccessChecker created with true instead of the
            // caller's checker; only the chat manager above receives the caller's checker.
            _adornerHelper = new AnnotationAdornerHelper(documentViewerEx as DocumentViewerEx, adornerLayer, new PredefinedAccessChecker(true), annotationsProxy, annotationServiceHelper, sdkRenderHandler);

            _annotationManager = new AnnotationManager(documentViewerEx, annotationsProxy, annotationServiceHelper,
                _adornerHelper, annotationChatManager, context, builder, contextMenuDecorator);

            return _annotationManager;
        }

        public IXpsRenderAnnotationModifier GetModifier()
        {
            return new ViewerXpsRenderAnnotationModifier(_fileSaver, _annotationManager);
        }

        /// <summary>
        /// Always returns false and never calls the callback.
        /// </summary>
        public bool GetFilterLoader(IAnnotationFilters annotationFilterLoaderCallback)
        {
            return false;
        }

        public IAnnotationBuilder GetBuilder(IOnAnnotationLoadListener listener, IAnnotationProxy annotationProxy, DocumentContext context)
        {
            // The builder is passed back to the proxy when the proxy implements
            // IAnnotationBuilderBasedProxy, so that proxy's lookups use this builder; other
            // proxies are left unchanged.
            var builder = new EmbeddedAnnotationBuilder(listener, annotationProxy, context);
            (annotationProxy as IAnnotationBuilderBasedProxy)?.SetBuilder(builder);
            return builder;
        }

        public IAnnotationBuilder GetCountBuilder(IOnAnnotationLoadListener listener)
        {
            // No counting builder is created; callers get null.
            return null;
        }
    }
}
