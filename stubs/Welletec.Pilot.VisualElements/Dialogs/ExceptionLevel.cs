// Stand-in for Welletec.Pilot.VisualElements' ExceptionLevel (the maker's library is not available):
// the severity shown by the error dialog.
namespace Welletec.Pilot.VisualElements.Dialogs
{
    public enum ExceptionLevel
    {
        Error
    }
}
