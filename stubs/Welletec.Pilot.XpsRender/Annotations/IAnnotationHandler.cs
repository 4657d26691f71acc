// Stand-in for Welletec.Pilot.XpsRender's IAnnotationHandler (the maker's library is not available):
// gives the annotation builder of the shown document.
namespace Welletec.Pilot.XpsRender.Annotations
{
    public interface IAnnotationHandler
    {
        IAnnotationBuilder AnnotationBuilder { get; }
    }
}
