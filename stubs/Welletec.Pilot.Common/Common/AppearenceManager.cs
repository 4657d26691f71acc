// Stand-in for Welletec.Pilot.Common's AppearenceManager (the maker's library is not available): the
// resource name of the splash image in the entry assembly.
namespace Welletec.Pilot.Common
{
    public static class AppearenceManager
    {
        public static string GetSplashPath()
        {
            return "images/splash.png";
        }
    }
}
