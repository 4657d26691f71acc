// Stand-in for Welletec.Pilot.Theme's DialogWindow (the maker's library is not available):
// a plain WPF Window; SetParentWindow makes the given window its owner when that window is shown.
using System;
using System.Windows;
using System.Windows.Interop;

namespace Welletec.Pilot.Theme.Controls
{
    public class DialogWindow : Window
    {
        public void SetParentWindow(Window parent)
        {
            // A window that has never been shown cannot be an owner.
            if (parent == null || parent == this || new WindowInteropHelper(parent).Handle == IntPtr.Zero)
            {
                return;
            }

            Owner = parent;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
        }
    }
}
