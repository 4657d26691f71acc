// Stand-in for Welletec.Pilot.Common.Utils' ClientVersionExtension (the maker's library is not
// available): a version given on the command line (/version) that stands for the program's own
// version for the rest of the run.
using System;

namespace Welletec.Pilot.Common.Utils
{
    public static class ClientVersionExtension
    {
        private static readonly object Sync = new object();
        private static Version _fakeVersion;

        public static void SaveFakeVersion(Version version)
        {
            lock (Sync)
            {
                _fakeVersion = version;
            }
        }

        /// <summary>
        /// The saved version, or null when none was saved in this run.
        /// </summary>
        public static Version GetFakeVersion()
        {
            lock (Sync)
            {
                return _fakeVersion;
            }
        }
    }
}
