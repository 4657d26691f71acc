// Stand-in for Welletec.Pilot.UpdateManager's PilotUpdaterConnection (the maker's updater service is
// not available): UnzipPackage really extracts an update package; starting the update client is a
// plain stand-in that does nothing.
using System;
using System.IO;
using System.IO.Compression;

namespace Welletec.Pilot.UpdateManager
{
    public class PilotUpdaterConnection : IDisposable
    {
        /// <summary>
        /// Extracts the zip into a folder named after the tag beside it (replacing an older one) and
        /// returns that folder; "" when there is no zip.
        /// </summary>
        public string UnzipPackage(string zipPath, string tag, string platform)
        {
            if (string.IsNullOrEmpty(zipPath) || !File.Exists(zipPath))
                return string.Empty;

            var folderName = string.IsNullOrEmpty(tag) ? Path.GetFileNameWithoutExtension(zipPath) : tag;
            foreach (var c in Path.GetInvalidFileNameChars())
                folderName = folderName.Replace(c, '_');
            var folder = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(zipPath)), folderName);
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);
            ZipFile.ExtractToDirectory(zipPath, folder);
            return folder;
        }

        /// <summary>
        /// The updater service is not available; nothing is started.
        /// </summary>
        public void StartUpdateClient(int processId, string userName, string applicationPath, string packagePath)
        {
        }

        public void Dispose()
        {
        }
    }
}
