// Stand-in for Welletec.Pilot.Themes' ThemeNames (the maker's library is not available):
// the colour themes the program stores in its settings and offers in the settings dialog.
namespace Welletec.Pilot.Themes
{
    public enum ThemeNames
    {
        Standard,
        LightBlueTheme,
        DarkTheme
    }
}
