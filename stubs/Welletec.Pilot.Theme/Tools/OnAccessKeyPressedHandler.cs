// Stand-in for Welletec.Pilot.Theme's OnAccessKeyPressedHandler (the maker's library is not available):
// plain, Enable leaves WPF's own access-key handling as it is.
namespace Welletec.Pilot.Theme.Tools
{
    public static class OnAccessKeyPressedHandler
    {
        public static void Enable()
        {
        }
    }
}
