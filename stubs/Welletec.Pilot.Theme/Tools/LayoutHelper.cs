// Stand-in for Welletec.Pilot.Theme's LayoutHelper (the maker's library is not available):
// GetOwnerWindow gives the application's active window, else its main window, else null.
using System.Linq;
using System.Windows;

namespace Welletec.Pilot.Theme.Tools
{
    public static class LayoutHelper
    {
        public static Window GetOwnerWindow()
        {
            var application = Application.Current;
            if (application == null)
            {
                return null;
            }

            return application.Windows.OfType<Window>().FirstOrDefault(window => window.IsActive) ?? application.MainWindow;
        }
    }
}
