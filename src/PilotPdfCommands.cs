namespace Welletec.Pilot.PilotPDF
{
    /// <summary>
    /// Command line switches that are not launch keys of <see cref="LaunchCommandTable"/>.
    /// </summary>
    public static class PilotPdfCommands
    {
        /// <summary>
        /// Shows the virtual printers in the print dialog.
        /// </summary>
        public const string CMD_VIRTUAL_PRINTERS = "/virtualprinters";
    }
}
