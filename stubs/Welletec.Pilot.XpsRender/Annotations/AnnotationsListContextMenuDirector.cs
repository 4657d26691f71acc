// Stand-in for Welletec.Pilot.XpsRender's AnnotationsListContextMenuDirector (the maker's library is
// not available): builds the context menu of the remarks list. Plain stand-in.
namespace Welletec.Pilot.XpsRender.Annotations
{
    public class AnnotationsListContextMenuDirector
    {
    }
}
