// Stand-in for Welletec.Pilot.Theme's ColorScheme (the maker's library is not available):
// plain, the theme's resource dictionaries are not part of the stand-in, so Initialize loads nothing.
using System.Windows.Media;
using Welletec.Pilot.Themes;

namespace Welletec.Pilot.Theme.ColorScheme
{
    public static class ColorScheme
    {
        public static void Initialize(Color accentColor, ThemeNames theme)
        {
        }
    }
}
