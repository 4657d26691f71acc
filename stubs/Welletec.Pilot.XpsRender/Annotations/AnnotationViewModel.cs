// Stand-in for Welletec.Pilot.XpsRender's AnnotationViewModel (the maker's library is not
// available): the remarks panel of a preview. Plain stand-in.
namespace Welletec.Pilot.XpsRender.Annotations
{
    public class AnnotationViewModel
    {
    }
}
