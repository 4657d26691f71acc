// Stand-in for Welletec.Pilot.VisualElements' dialog WindowStyle (the maker's library is not available):
// the kind of window a dialog is shown in.
namespace Welletec.Pilot.VisualElements.Dialogs
{
    public enum WindowStyle
    {
        Default
    }
}
