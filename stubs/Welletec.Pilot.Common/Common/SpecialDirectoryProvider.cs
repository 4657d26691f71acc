// Stand-in for Welletec.Pilot.Common's SpecialDirectoryProvider (the maker's library is not
// available): the product's names and the folders it keeps its files in, under the user's
// application-data folders.
using System;
using System.IO;

namespace Welletec.Pilot.Common
{
    public static class SpecialDirectoryProvider
    {
        public const string ProductName = "Pilot-PDF";

        public const string FullProductName = "Welletec Pilot-PDF";

        /// <summary>
        /// The help file beside the program.
        /// </summary>
        public static string HelpFilename => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ProductName + ".chm");

        public static string GetLogFolder()
        {
            return CreateFolder(Path.Combine(GetLocalApplicationDataFolder(), "Logs"));
        }

        public static string GetLocalUpdateDirectory()
        {
            return CreateFolder(Path.Combine(GetLocalApplicationDataFolder(), "Updates"));
        }

        public static string GetTempPath()
        {
            return CreateFolder(Path.Combine(Path.GetTempPath(), ProductName));
        }

        /// <summary>
        /// Environment.SpecialFolder.ApplicationData/productName, where the settings are kept.
        /// </summary>
        internal static string GetApplicationDataFolder(string productName)
        {
            return Path.Combine(GetFolder(Environment.SpecialFolder.ApplicationData), productName);
        }

        private static string GetLocalApplicationDataFolder()
        {
            return Path.Combine(GetFolder(Environment.SpecialFolder.LocalApplicationData), ProductName);
        }

        private static string GetFolder(Environment.SpecialFolder folder)
        {
            var path = Environment.GetFolderPath(folder);
            // Without a profile folder (a service account, a bare test machine) the temp folder is
            // used.
            return string.IsNullOrEmpty(path) ? Path.GetTempPath() : path;
        }

        private static string CreateFolder(string path)
        {
            Directory.CreateDirectory(path);
            return path;
        }
    }
}
