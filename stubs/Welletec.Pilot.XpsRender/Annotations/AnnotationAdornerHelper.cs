// Stand-in for Welletec.Pilot.XpsRender's AnnotationAdornerHelper (the maker's library is not
// available): draws remark adorners over a viewer. Plain stand-in.
using System.Windows.Documents;
using Welletec.Pilot.Common;
using Welletec.Pilot.XpsRender.Sdk;
using Welletec.Pilot.XpsRender.Signatures;
using Welletec.Pilot.XpsRender.Viewer;

namespace Welletec.Pilot.XpsRender.Annotations
{
    public class AnnotationAdornerHelper
    {
        public AnnotationAdornerHelper(DocumentViewerEx documentViewer, AdornerLayer adornerLayer, IAccessChecker accessChecker,
            IAnnotationProxy annotationProxy, AnnotationServiceHelper annotationServiceHelper, ISdkRenderHandler sdkRenderHandler)
        {
        }
    }
}
