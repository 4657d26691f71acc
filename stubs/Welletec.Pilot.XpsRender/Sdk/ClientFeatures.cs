// Stand-in for Welletec.Pilot.XpsRender's ClientFeatures (the maker's library is not available): the
// optional renderer features a host switches on.
using System;

namespace Welletec.Pilot.XpsRender.Sdk
{
    [Flags]
    public enum ClientFeatures
    {
        None = 0,
        SdkRenderCommandsExtension = 1
    }
}
