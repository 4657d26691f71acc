// Stand-in for Welletec.Pilot.DocumentComparer's DiffOptionsProvider (the maker's library is not
// available): keeps the overlay comparison's sensitivity for the process (Medium until set).
namespace Welletec.Pilot.DocumentComparer.OverlayEngine
{
    public static class DiffOptionsProvider
    {
        private static readonly object Lock = new object();
        private static DiffSensitivity _sensitivity = DiffSensitivity.Medium;

        public static DiffSensitivity GetSensitivity()
        {
            lock (Lock)
                return _sensitivity;
        }

        public static void SetSensitivity(DiffSensitivity sensitivity)
        {
            lock (Lock)
                _sensitivity = sensitivity;
        }
    }
}
