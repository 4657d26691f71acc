// Stand-in for Welletec.Pilot.XpsRender's PrinterOptions (the maker's library is not available): the
// viewer's printing options for the process.
namespace Welletec.Pilot.XpsRender.Viewer
{
    public static class PrinterOptions
    {
        /// <summary>
        /// Whether virtual printers (to file, PDF writers...) are offered in the print dialog.
        /// </summary>
        public static bool IsShowVirtualPrinters { get; set; }
    }
}
