// Stand-in for Welletec.Pilot.ProjectionsRepository's IProjectionsRepository and IObject (the maker's
// library is not available): the server-side object store, which the viewer does not have.
namespace Welletec.Pilot.ProjectionsRepository
{
    public interface IProjectionsRepository
    {
    }

    public interface IObject
    {
    }
}
