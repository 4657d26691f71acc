/*
 * Declares the update states and a listener with one callback per state of an update check or
 * download, plus error callbacks and an event for state changes.
 */
using System;

namespace Welletec.Pilot.PilotPDF
{
    /// <summary>
    /// Each value except UpToDate matches a same-named listener callback.
    /// </summary>
    public enum PilotPdfUpdateState
    {
        UpToDate,
        DownloadStarted,
        DownloadFinished,
        DownloadError,
        DownloadInProgress,
        NewReleaseAvailable,
        NewBetaAvailable
    }
    public interface IPilotPdfUpdateListener
    {
        event EventHandler<PilotPdfUpdateStateEventArgs> PilotPdfUpdaterStateChanged;

        void PilotPdfIsUpToDate();

        void NewReleaseAvailable();

        void NewBetaAvailable();

        void DownloadStarted();

        void DownloadFinished();

        void DownloadError(Exception e);

        void DownloadInProgress(int percentage);

        void DownloadUpdateError(string errorMessage);

        void PilotPdfUpdateError(Exception exception);
    }
}
