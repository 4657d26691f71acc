// Stand-in for Welletec.Pilot.Theme's PureWindow (the maker's library is not available):
// plain, the themed window is an ordinary WPF Window without the theme's chrome.
using System.Windows;

namespace Welletec.Pilot.Theme.Controls
{
    public class PureWindow : Window
    {
    }
}
