/*
 * Checks for and downloads updates; the version reply arrives through ReceiveRecentVersion, either
 * as XML text or as an exception instead.
 */
using System;

namespace Welletec.Pilot.PilotPDF
{
    public interface IPilotPdfUpdateManager
    {
        void ReceiveRecentVersion(string xmlString);

        void ReceiveRecentVersion(Exception e);

        Version AvailableVersion { get; }

        void StartDownloadUpdate();

        void CheckIfClientIsUpToDate();

        void DownloadUpdate(Version availableVersion);

        bool CheckBetaChannel { get; set; }
    }
}
