// Stand-in for Welletec.Pilot.VisualElements' Properties.Resources (the maker's library is not available):
// the library's captions that the program reads.
namespace Welletec.Pilot.VisualElements.Properties
{
    public static class Resources
    {
        public static string YesString => "Yes";

        public static string NoString => "No";

        public static string CancelString => "Cancel";

        public static string GeneralSettingsCaption => "Settings";

        public static string HelpCommandCaption => "Help";

        public static string AboutProgramFormatCaption => "About {0}";

        public static string ExitCommandCaption => "Exit";

        public static string RestartRequired => "Restart the program to apply the changes.";
    }
}
