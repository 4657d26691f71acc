// Stand-in for Welletec.Pilot.XpsRender's IOnAnnotationLoadListener (the maker's library is not
// available): told when an annotation builder has loaded remarks.
namespace Welletec.Pilot.XpsRender.Annotations.Interfaces
{
    public interface IOnAnnotationLoadListener
    {
    }
}
