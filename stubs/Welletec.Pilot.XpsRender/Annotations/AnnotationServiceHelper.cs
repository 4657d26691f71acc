// Stand-in for Welletec.Pilot.XpsRender's AnnotationServiceHelper (the maker's library is not
// available): puts remarks onto a viewer's adorner layer. Plain stand-in.
using System.Windows.Documents;
using Welletec.Pilot.Common;
using Welletec.Pilot.XpsRender.Viewer;

namespace Welletec.Pilot.XpsRender.Annotations
{
    public class AnnotationServiceHelper
    {
        public AnnotationServiceHelper(DocumentViewerEx documentViewer, AdornerLayer adornerLayer, IAnnotationBuilder builder,
            object annotationsListener, IAnnotationProxy annotationProxy)
        {
        }
    }
}
