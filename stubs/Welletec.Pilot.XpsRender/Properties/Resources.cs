// Stand-in for Welletec.Pilot.XpsRender's Properties.Resources (the maker's library is not
// available): the renderer's texts the program shows.
namespace Welletec.Pilot.XpsRender.Properties
{
    public static class Resources
    {
        public static string ExitFullscreen => "Exit full screen";

        public static string Fullscreen => "Full screen";

        public static string MediaPlayer_f => " (F)";

        public static string TextMode => "Compare text";

        public static string OverlayMode => "Overlay pages";

        public static string ManualMode => "Compare manually";

        public static string CompareSelectedPages => "Compare selected pages";

        public static string DocumentNotSignWasErrorMessage => "The document was not signed: an error occurred";

        public static string UnknownPosition => "Unknown position";
    }
}
