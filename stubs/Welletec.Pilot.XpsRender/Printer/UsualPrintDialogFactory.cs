// Stand-in for Welletec.Pilot.XpsRender's UsualPrintDialogFactory (the maker's library is not
// available): makes the standard print dialog. Plain stand-in.
namespace Welletec.Pilot.XpsRender.Printer
{
    public class UsualPrintDialogFactory
    {
    }
}
