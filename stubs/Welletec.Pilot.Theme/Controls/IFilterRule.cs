// Stand-in for Welletec.Pilot.Theme's IFilterRule (the maker's library is not available):
// a rule that tells whether a tree item matches the filter text.
namespace Welletec.Pilot.Theme.Controls
{
    public interface IFilterRule
    {
        bool Matches(object obj, string filter);
    }
}
