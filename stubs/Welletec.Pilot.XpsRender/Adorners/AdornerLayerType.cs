// Stand-in for Welletec.Pilot.XpsRender's AdornerLayerType (the maker's library is not available):
// the adorner layers of a viewer.
namespace Welletec.Pilot.XpsRender.Adorners
{
    public enum AdornerLayerType
    {
        Overlay,
        Animation,
        Selection
    }
}
