// Stand-in for Welletec.Pilot.VisualElements' IToolbarItem (the maker's library is not available):
// an entry of a toolbar: a button (ToolbarItem) or a separator.
namespace Welletec.Pilot.VisualElements.Tools
{
    public interface IToolbarItem
    {
    }
}
