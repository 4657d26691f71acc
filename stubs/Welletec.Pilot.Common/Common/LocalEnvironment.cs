// Stand-in for Welletec.Pilot.Common's LocalEnvironment (the maker's library is not available):
// describes the running program and machine from System.Environment.
using System;
using System.Reflection;

namespace Welletec.Pilot.Common
{
    public static class LocalEnvironment
    {
        public static string GetInfo()
        {
            return GetProductInfo() + Environment.NewLine
                   + GetOperatingSystemInfo() + Environment.NewLine
                   + "CLR: " + Environment.Version + Environment.NewLine
                   + "Culture: " + System.Globalization.CultureInfo.CurrentCulture.Name
                   + ", UI culture: " + System.Globalization.CultureInfo.CurrentUICulture.Name + Environment.NewLine
                   + "Machine: " + Environment.MachineName + ", user: " + Environment.UserName;
        }

        public static string GetProductInfo()
        {
            var assembly = Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly();
            var name = assembly.GetName();
            var process = Environment.Is64BitProcess ? "64-bit" : "32-bit";
            return SpecialDirectoryProvider.FullProductName + " (" + name.Name + ") " + name.Version + ", " + process + " process";
        }

        public static string GetOperatingSystemInfo()
        {
            var bitness = Environment.Is64BitOperatingSystem ? "64-bit" : "32-bit";
            return Environment.OSVersion.VersionString + ", " + bitness + ", processors: " + Environment.ProcessorCount;
        }
    }
}
