// Stand-in for Welletec.Pilot.Common's StoreKind (the maker's library is not available): where a
// serializable setting is meant to be kept.
namespace Welletec.Pilot.Common
{
    public enum StoreKind
    {
        None,
        SystemWide
    }
}
