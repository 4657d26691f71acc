/*
 * Receives download results through three overloads: completion, a progress percentage, or an
 * exception.
 */
using System;

namespace Welletec.Pilot.PilotPDF
{
    public interface IPilotPdfUpdateManagerCallbacks
    {
        void ReceiveDownload();

        void ReceiveDownload(int percentage);

        void ReceiveDownload(Exception e);
    }
}
