// Stand-in for Welletec.Pilot.Theme's WindowStateS (the maker's library is not available):
// the stored position, size and maximized state of a window, read from and applied to a WPF Window.
using System.Windows;

namespace Welletec.Pilot.Theme.Controls.Windows.Tools
{
    public class WindowStateS
    {
        public double Left { get; set; } = double.NaN;

        public double Top { get; set; } = double.NaN;

        public double Width { get; set; }

        public double Height { get; set; }

        public bool IsMaximized { get; set; }

        public static WindowStateS DefaultWindowStateAndNormalStateSize => new WindowStateS { Width = 1024, Height = 768 };

        public static WindowStateS GetWindowState(Window window)
        {
            // RestoreBounds holds the normal-state bounds also while the window is maximized.
            var bounds = window.RestoreBounds;
            if (bounds.IsEmpty)
            {
                bounds = new Rect(window.Left, window.Top, window.ActualWidth, window.ActualHeight);
            }

            return new WindowStateS
            {
                Left = bounds.Left,
                Top = bounds.Top,
                Width = bounds.Width,
                Height = bounds.Height,
                IsMaximized = window.WindowState == WindowState.Maximized
            };
        }

        public static void ApplyToWindow(Window window, WindowStateS state)
        {
            if (state == null)
            {
                return;
            }

            if (state.Width > 0 && state.Height > 0)
            {
                window.Width = state.Width;
                window.Height = state.Height;
            }

            if (!double.IsNaN(state.Left) && !double.IsInfinity(state.Left) && !double.IsNaN(state.Top) && !double.IsInfinity(state.Top))
            {
                window.WindowStartupLocation = WindowStartupLocation.Manual;
                window.Left = state.Left;
                window.Top = state.Top;
            }

            window.WindowState = state.IsMaximized ? WindowState.Maximized : WindowState.Normal;
        }
    }
}
