// Stand-in for Welletec.Pilot.VisualElements' FolderPicker (the maker's library is not available):
// plain, the folder picker window is not part of the stand-in, so Show returns null as if the user
// cancelled.
using System;

namespace Welletec.Pilot.VisualElements.Tools
{
    public static class FolderPicker
    {
        public static string Show(IntPtr owner, string title = null)
        {
            return null;
        }
    }
}
