/*
 * Maps an update state event to a fresh PilotPdfUpdatePanelFields snapshot. Each case sets only
 * the fields its state needs and leaves the rest at the constructor defaults. For example, a
 * DownloadFinished snapshot has IsUpdateInProgress false and Progress 0.
 */
namespace Welletec.Pilot.PilotPDF
{
    using System;

    public class PilotPdfUpdatePanelResolver
    {
        public PilotPdfUpdatePanelFields GetFields(PilotPdfUpdateStateEventArgs eventArguments, Version availableVersion, bool forcedCheck)
        {
            var state = eventArguments.State;
            // Every call logs the incoming state before mapping it.
            App.Logger.Info(typeof(PilotPdfUpdatePanelResolver).Name + Properties.Resources.AddedNewNotificationStatus + state);

            switch (state)
            {
                case PilotPdfUpdateState.UpToDate:
                    // Up to date shows the panel only for a forced check, so a background check
                    // that finds nothing leaves it hidden.
                    return new PilotPdfUpdatePanelFields { IsPanelVisible = forcedCheck, IsForcedCheckUpdateActual = forcedCheck };
                case PilotPdfUpdateState.NewReleaseAvailable:
                    return new PilotPdfUpdatePanelFields { IsPanelVisible = true, IsReleaseAvailable = true };
                case PilotPdfUpdateState.NewBetaAvailable:
                    return new PilotPdfUpdatePanelFields { IsPanelVisible = true, IsBetaAvailable = true };
                case PilotPdfUpdateState.DownloadStarted:
                    // Started and in-progress share the running message formatted with
                    // availableVersion; only the in-progress case copies Progress from the event.
                    return new PilotPdfUpdatePanelFields
                    {
                        IsPanelVisible = true,
                        IsUpdateInProgress = true,
                        InfoMessage = string.Format(Properties.Resources.PilotClientUpdateIsRunning, availableVersion)
                    };
                case PilotPdfUpdateState.DownloadInProgress:
                    return new PilotPdfUpdatePanelFields
                    {
                        IsPanelVisible = true,
                        IsUpdateInProgress = true,
                        Progress = eventArguments.Progress,
                        InfoMessage = string.Format(Properties.Resources.PilotClientUpdateIsRunning, availableVersion)
                    };
                case PilotPdfUpdateState.DownloadFinished:
                    return new PilotPdfUpdatePanelFields
                    {
                        IsPanelVisible = true,
                        IsRestartButtonVisible = true,
                        InfoMessage = string.Format(Properties.Resources.PilotClientUpdateRestartRequiered, availableVersion)
                    };
                // All three error callbacks of the listener end up here, and the panel shows the
                // message exactly as the event arguments built it.
                case PilotPdfUpdateState.DownloadError:
                    return new PilotPdfUpdatePanelFields
                    {
                        IsPanelVisible = true,
                        ErrorMessage = eventArguments.ErrorMessage
                    };
                // Any state without a case throws NotSupportedException, with the state name
                // appended to the resource message.
                default:
                    throw new NotSupportedException(Properties.Resources.PilotUpdaterException + state);
            }
        }
    }
}
