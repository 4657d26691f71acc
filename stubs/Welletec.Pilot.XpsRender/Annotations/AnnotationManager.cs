// Stand-in for Welletec.Pilot.XpsRender's AnnotationManager (the maker's library is not available):
// shows and edits the remarks of one viewer. Plain stand-in.
using Welletec.Pilot.Common;
using Welletec.Pilot.XpsRender.Annotations.Chat;
using Welletec.Pilot.XpsRender.Tools;
using Welletec.Pilot.XpsRender.Viewer;

namespace Welletec.Pilot.XpsRender.Annotations
{
    public class AnnotationManager : IAnnotationManager
    {
        public AnnotationManager(IDocumentViewer documentViewer, IAnnotationProxy annotationProxy,
            AnnotationServiceHelper annotationServiceHelper, AnnotationAdornerHelper adornerHelper,
            AnnotationChatManager chatManager, DocumentContext context, IAnnotationBuilder builder,
            AnnotationsListContextMenuDirector contextMenuDirector)
        {
        }
    }
}
