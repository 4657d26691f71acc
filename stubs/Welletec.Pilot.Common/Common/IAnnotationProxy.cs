// Stand-in for Welletec.Pilot.Common's IAnnotationProxy (the maker's library is not available): what
// the viewer's remark card asks of the annotation proxy (the renderer's BaseAnnotationProxy
// implements it).
namespace Welletec.Pilot.Common
{
    public interface IAnnotationProxy
    {
        string GetUserName();
    }
}
