// Stand-in for Welletec.Pilot.VisualElements' LayoutSerializer (the maker's library is not available):
// takes the settings serializer the library's layouts are stored with; this stand-in stores no layouts.
using Welletec.Pilot.Common;

namespace Welletec.Pilot.VisualElements.Tools
{
    public static class LayoutSerializer
    {
        public static void SetApplicationSettingsSerializer(ISettingsSerializer serializer)
        {
        }
    }
}
