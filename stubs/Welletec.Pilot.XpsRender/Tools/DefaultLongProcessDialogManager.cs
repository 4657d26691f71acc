// Stand-in for Welletec.Pilot.XpsRender's DefaultLongProcessDialogManager (the maker's library is
// not available): shows progress of long renderer jobs. Plain stand-in.
namespace Welletec.Pilot.XpsRender.Tools
{
    public class DefaultLongProcessDialogManager
    {
    }
}
