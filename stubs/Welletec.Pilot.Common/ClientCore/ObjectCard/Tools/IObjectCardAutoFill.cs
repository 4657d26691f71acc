// Stand-in for Welletec.Pilot.ClientCore.ObjectCard.Tools' IObjectCardAutoFill (the maker's library
// is not available): automatic filling of card fields; the viewer has none.
namespace Welletec.Pilot.ClientCore.ObjectCard.Tools
{
    public interface IObjectCardAutoFill
    {
    }
}
