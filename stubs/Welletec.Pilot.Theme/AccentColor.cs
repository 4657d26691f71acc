// Stand-in for Welletec.Pilot.Theme's AccentColor (the maker's library is not available):
// plain, gives the system highlight colour as the accent colour.
using System.Windows;
using System.Windows.Media;

namespace Welletec.Pilot.Theme
{
    public static class AccentColor
    {
        public static Color Value => SystemColors.HighlightColor;
    }
}
