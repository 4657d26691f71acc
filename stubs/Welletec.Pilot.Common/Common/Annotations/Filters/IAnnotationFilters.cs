// Stand-in for Welletec.Pilot.Common.Annotations.Filters' IAnnotationFilters (the maker's library is
// not available): the callback that annotation filters are loaded into; the viewer loads none.
namespace Welletec.Pilot.Common.Annotations.Filters
{
    public interface IAnnotationFilters
    {
    }
}
