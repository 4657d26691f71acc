// Stand-in for Welletec.Pilot.Updater.Interface's PilotUpdaterException (the maker's library is not
// available): an error of the update process.
using System;

namespace Welletec.Pilot.Updater.Interface
{
    public class PilotUpdaterException : Exception
    {
        public PilotUpdaterException(string message)
            : base(message)
        {
        }
    }
}
