// Stand-in for Welletec.Pilot.XpsRender's ClientFeatures (the maker's library is not available): the
// optional renderer features a host switches on.
namespace Welletec.Pilot.XpsRender.Sdk
{
    public enum ClientFeatures
    {
        SdkRenderCommandsExtension = 1
    }
}
