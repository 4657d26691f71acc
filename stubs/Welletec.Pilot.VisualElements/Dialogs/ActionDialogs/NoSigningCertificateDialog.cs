// Stand-in for Welletec.Pilot.VisualElements' NoSigningCertificateDialog (the maker's library is not
// available): plain. The program hands it to the error dialog as additional content, so it is kept
// free of WPF types, which lets the program's exception handling run under Mono.
namespace Welletec.Pilot.VisualElements.Dialogs.ActionDialogs
{
    public class NoSigningCertificateDialog
    {
    }
}
