// Stand-in for Welletec.Pilot.XpsRender's IAnnotationFactory (the maker's library is not available):
// what a host hands the renderer for remarks.
using Welletec.Pilot.Common;
using Welletec.Pilot.Common.Annotations.Filters;
using Welletec.Pilot.XpsRender.Sdk;
using Welletec.Pilot.XpsRender.Signatures;
using Welletec.Pilot.XpsRender.Tools;
using Welletec.Pilot.XpsRender.Viewer;

namespace Welletec.Pilot.XpsRender.Annotations.Interfaces
{
    public interface IAnnotationFactory
    {
        IAnnotationManager GetManager(IDocumentViewer documentViewerEx, IAnnotationProxy annotationsProxy,
            IAccessChecker accessChecker, DocumentContext context, IAnnotationBuilder builder,
            ISdkRenderHandler sdkRenderHandler, AnnotationsListContextMenuDirector contextMenuDecorator);

        IXpsRenderAnnotationModifier GetModifier();

        bool GetFilterLoader(IAnnotationFilters annotationFilterLoaderCallback);

        IAnnotationBuilder GetBuilder(IOnAnnotationLoadListener listener, IAnnotationProxy annotationProxy, DocumentContext context);

        IAnnotationBuilder GetCountBuilder(IOnAnnotationLoadListener listener);
    }
}
