// Stand-in for Welletec.Pilot.XpsRender's ViewState (the maker's library is not available): the
// captured page position and zoom of a viewer, to restore it in another view. Plain stand-in.
namespace Welletec.Pilot.XpsRender
{
    public class ViewState
    {
    }
}
