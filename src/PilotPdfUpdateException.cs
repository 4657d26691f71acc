/*
 * Exception type for update failures, carrying a message and optionally the exception that caused
 * it.
 */
namespace Welletec.Pilot.PilotPDF
{
    using System;

    public class PilotPdfUpdateException : Exception
    {
        public PilotPdfUpdateException(string errorMessage) : base(errorMessage)
        {
        }

        public PilotPdfUpdateException(string errorMessage, Exception e) : base(errorMessage, e)
        {
        }
    }
}
