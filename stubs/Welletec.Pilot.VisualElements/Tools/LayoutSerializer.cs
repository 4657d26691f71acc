// Stand-in for Welletec.Pilot.VisualElements' LayoutSerializer (the maker's library is not available):
// keeps the settings serializer the library's layouts are stored with.
using Welletec.Pilot.Common;

namespace Welletec.Pilot.VisualElements.Tools
{
    public static class LayoutSerializer
    {
        private static ISettingsSerializer _applicationSettingsSerializer;

        public static void SetApplicationSettingsSerializer(ISettingsSerializer serializer)
        {
            _applicationSettingsSerializer = serializer;
        }
    }
}
