/*
 * Turns each update callback into one PilotPdfUpdaterStateChanged event whose arguments carry a
 * PilotPdfUpdateState and, where given, an error message or progress value. Handlers run
 * synchronously on the calling thread, and a notification with no subscriber is dropped.
 */
namespace Welletec.Pilot.PilotPDF
{
    using System;

    internal class PilotPdfUpdateListener : IPilotPdfUpdateListener
    {
        public event EventHandler<PilotPdfUpdateStateEventArgs> PilotPdfUpdaterStateChanged;

        public void PilotPdfIsUpToDate()
        {
            this.PilotPdfUpdaterStateChanged?.Invoke(this, new PilotPdfUpdateStateEventArgs(PilotPdfUpdateState.UpToDate));
        }

        public void NewReleaseAvailable()
        {
            this.PilotPdfUpdaterStateChanged?.Invoke(this, new PilotPdfUpdateStateEventArgs(PilotPdfUpdateState.NewReleaseAvailable));
        }

        public void NewBetaAvailable()
        {
            this.PilotPdfUpdaterStateChanged?.Invoke(this, new PilotPdfUpdateStateEventArgs(PilotPdfUpdateState.NewBetaAvailable));
        }

        /// <summary>
        /// Download errors and general update errors share the DownloadError state. The exception
        /// forms let the event arguments build the message, while DownloadUpdateError passes its
        /// text unchanged.
        /// </summary>
        public void DownloadError(Exception exception)
        {
            this.PilotPdfUpdaterStateChanged?.Invoke(this, new PilotPdfUpdateStateEventArgs(PilotPdfUpdateState.DownloadError, exception));
        }

        public void DownloadStarted()
        {
            this.PilotPdfUpdaterStateChanged?.Invoke(this, new PilotPdfUpdateStateEventArgs(PilotPdfUpdateState.DownloadStarted));
        }

        public void DownloadFinished()
        {
            this.PilotPdfUpdaterStateChanged?.Invoke(this, new PilotPdfUpdateStateEventArgs(PilotPdfUpdateState.DownloadFinished));
        }

        /// <summary>
        /// Only this notification fills Progress; every other event leaves it at 0.
        /// </summary>
        public void DownloadInProgress(int progress)
        {
            this.PilotPdfUpdaterStateChanged?.Invoke(this, new PilotPdfUpdateStateEventArgs(PilotPdfUpdateState.DownloadInProgress, progress));
        }

        public void DownloadUpdateError(string errorMessage)
        {
            this.PilotPdfUpdaterStateChanged?.Invoke(this, new PilotPdfUpdateStateEventArgs(PilotPdfUpdateState.DownloadError, errorMessage));
        }

        /// <summary>
        /// Uses the same state and message handling as DownloadError, so handlers cannot tell the
        /// two apart.
        /// </summary>
        public void PilotPdfUpdateError(Exception exception)
        {
            this.PilotPdfUpdaterStateChanged?.Invoke(this, new PilotPdfUpdateStateEventArgs(PilotPdfUpdateState.DownloadError, exception));
        }
    }
}
