// Stand-in for Welletec.Pilot.XpsRender's AnnotationHandler (the maker's library is not available):
// holds the annotation builder the renderer made for the shown document (the preview model sets it
// when a document is shown).
using Welletec.Pilot.Common;

namespace Welletec.Pilot.XpsRender.Annotations
{
    public class AnnotationHandler : IAnnotationHandler
    {
        public AnnotationHandler(IContextThreadDispatcher dispatcher, object owner)
        {
        }

        public bool IsActual { get; set; }

        public IAnnotationBuilder AnnotationBuilder { get; set; }
    }
}
