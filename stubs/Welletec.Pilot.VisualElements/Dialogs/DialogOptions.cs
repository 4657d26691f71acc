// Stand-in for Welletec.Pilot.VisualElements' DialogOptions (the maker's library is not available):
// title, resizability, window style and native parent of a dialog.
using System;

namespace Welletec.Pilot.VisualElements.Dialogs
{
    public class DialogOptions
    {
        public DialogOptions(string title, bool isResizable, WindowStyle windowStyle)
        {
            Title = title;
            IsResizable = isResizable;
            WindowStyle = windowStyle;
        }

        public static DialogOptions DefaultDialogOptions => new DialogOptions(null, false, WindowStyle.Default);

        public string Title { get; set; }

        public bool IsResizable { get; set; }

        public WindowStyle WindowStyle { get; set; }

        public IntPtr ParentWindow { get; set; }
    }
}
