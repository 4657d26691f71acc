// Stand-in for Welletec.Pilot.XpsRender's ISdkRenderHandler (the maker's library is not available):
// the SDK extensions' hook into the renderer.
namespace Welletec.Pilot.XpsRender.Sdk
{
    public interface ISdkRenderHandler
    {
    }
}
