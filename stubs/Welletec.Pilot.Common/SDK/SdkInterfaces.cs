// Stand-in for Welletec.Pilot.SDK's IDataObject, IObjectModifier and IAsn1Helper (the maker's library
// is not available): named by the renderer's signing interfaces; the viewer supports none of them.
namespace Welletec.Pilot.SDK
{
    public interface IDataObject
    {
    }

    public interface IObjectModifier
    {
    }

    public interface IAsn1Helper
    {
    }
}
