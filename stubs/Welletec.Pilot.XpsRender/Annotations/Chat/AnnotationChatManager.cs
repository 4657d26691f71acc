// Stand-in for Welletec.Pilot.XpsRender's AnnotationChatManager (the maker's library is not
// available): the message thread of remarks. Plain stand-in.
using Welletec.Pilot.Common;
using Welletec.Pilot.XpsRender.Signatures;

namespace Welletec.Pilot.XpsRender.Annotations.Chat
{
    public class AnnotationChatManager
    {
        public AnnotationChatManager(IAnnotationProxy annotationProxy, IAccessChecker accessChecker, object messagesModifier,
            IAnnotationBuilder builder, IContextThreadDispatcher dispatcher)
        {
        }
    }
}
