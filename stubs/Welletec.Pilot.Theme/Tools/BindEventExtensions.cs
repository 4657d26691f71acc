// Stand-in for Welletec.Pilot.Theme's BindEvent extension (the maker's library is not available):
// finds a named part in the control's template and hands it to the action; nothing happens when the
// template has no such part.
using System;
using System.Windows;
using System.Windows.Controls;

namespace Welletec.Pilot.Theme.Tools
{
    public static class BindEventExtensions
    {
        public static void BindEvent<T>(this Control control, string partName, Action<T> bind) where T : class
        {
            if (control.Template?.FindName(partName, control) is T part)
            {
                bind(part);
            }
        }
    }
}
