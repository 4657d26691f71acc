/*
 * Unpacks a locally downloaded update package and hands the result to an external updater client.
 * GetUpdatePackage picks the package file, asks PilotUpdaterConnection to unzip it for the app's
 * platform, deletes the zip and returns the unpacked path. UpdateAndRestart then passes that path
 * to the updater client, along with this process's id, the Windows user name and the application
 * path. Each method opens and disposes its own connection.
 */
namespace Welletec.Pilot.PilotPDF
{
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Security.Principal;
    using Welletec.Pilot.Updater.Interface;
    using Welletec.Pilot.UpdateManager;

    public class OnStartUpdatePilotPdf
    {
        public string GetUpdatePackage(IUpdatableApp app)
        {
            try
            {
                // Directory.GetFiles returns full paths, and the match against App.Name ignores
                // case; First throws when nothing matches, and the catch below turns that into
                // null.
                var fileName = Directory.GetFiles(app.GetLocalUpdatePath()).First(x => x.ToLower().Contains(App.Name.ToLower()));

                if (string.IsNullOrEmpty(fileName))
                {
                    return null;
                }

                using (var updaterConnection = new PilotUpdaterConnection())
                {
                    var packageFilePath = updaterConnection.UnzipPackage(
                        fileName,
                        PilotPdfUpdateManager.GetNameUpdateFolder(),
                        app.GetPlatform());

                    if (string.IsNullOrEmpty(packageFilePath))
                    {
                        return null;
                    }

                    // The zip is deleted only after unzipping returned a path, so a failed unzip
                    // leaves it in place for another attempt.
                    PilotPdfUpdatePanelViewModel.SafeDelete(fileName);
                    return packageFilePath;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        public void UpdateAndRestart(string updatePackagePath, IUpdatableApp updatableApp)
        {
            using (var updaterConnection = new PilotUpdaterConnection())
            {
                var currentProcessId = Process.GetCurrentProcess().Id;
                var currentIdentity = WindowsIdentity.GetCurrent();
                var currentUserName = currentIdentity == null ? string.Empty : currentIdentity.Name;
                updaterConnection.StartUpdateClient(currentProcessId, currentUserName, updatableApp.GetApplicationPath(), updatePackagePath);
            }
        }
    }
}
