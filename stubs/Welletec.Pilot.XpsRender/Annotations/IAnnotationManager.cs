// Stand-in for Welletec.Pilot.XpsRender's IAnnotationManager (the maker's library is not available):
// the renderer's remark manager of one viewer.
namespace Welletec.Pilot.XpsRender.Annotations
{
    public interface IAnnotationManager
    {
    }
}
