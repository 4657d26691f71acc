// Stand-in for Welletec.Pilot.XpsRender's EmptySdkRenderCommandsExtender (the maker's library is not
// available): adds no SDK commands to the renderer.
namespace Welletec.Pilot.XpsRender.Sdk
{
    public class EmptySdkRenderCommandsExtender
    {
    }
}
