// Stand-in for Welletec.Pilot.VisualElements' FolderPicker (the maker's library is not available):
// shows Windows Forms' folder dialog with the given title over the given owner window and returns the
// chosen folder, or null when the user cancels.
using System;
using System.Windows.Forms;

namespace Welletec.Pilot.VisualElements.Tools
{
    public static class FolderPicker
    {
        public static string Show(IntPtr owner, string title = null)
        {
            using (var dialog = new FolderBrowserDialog { Description = title })
            {
                return dialog.ShowDialog(new OwnerWindow(owner)) == DialogResult.OK ? dialog.SelectedPath : null;
            }
        }

        private class OwnerWindow : IWin32Window
        {
            public OwnerWindow(IntPtr handle)
            {
                Handle = handle;
            }

            public IntPtr Handle { get; }
        }
    }
}
