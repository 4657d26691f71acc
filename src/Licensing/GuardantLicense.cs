/*
 * Wraps the native license functions of the render library through P/Invoke and turns their raw
 * results into managed objects. The static constructor loads the library build that matches the
 * process bitness before any import is called. Each call hands the native side a fresh byte
 * buffer, which ToText decodes up to the first zero byte. Errors arrive as ASCII text in
 * LicenseResult, while diagnostics and session info arrive as UTF-8. GetFeatureDiagnostics feeds
 * the output of GetDiagnostics into GuardantFeatureReport.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using Welletec.Pilot.PilotPDF.Properties;

namespace Welletec.Pilot.PilotPDF.Licensing
{
    /// <summary>
    /// Pairs a native status code with the error text the native call wrote.
    /// </summary>
    public sealed class LicenseResult
    {
        public LicenseResult(int code, string message)
        {
            Code = code;
            Message = message;
        }

        public int Code { get; }

        /// <summary>
        /// Text returned by the native license layer.
        /// </summary>
        public string Message { get; }

        /// <summary>
        /// Only code zero is success; any other value, negative included, is a failure.
        /// </summary>
        public bool IsOk => Code == 0;

        public override string ToString()
        {
            // Yields the literal "ok" on success, otherwise the resource format filled with the
            // code and then the message.
            return IsOk ? "ok" : string.Format(Resources.LicenseErrorDescription, Code, Message);
        }
    }

    /// <summary>
    /// Holds the result of GetInfo: the native status code, the decoded JSON text and the remaining
    /// lease seconds.
    /// </summary>
    public sealed class GuardantInfo
    {
        public GuardantInfo(int code, string json, long remainingSeconds)
        {
            Code = code;
            Json = json;
            RemainingSeconds = remainingSeconds;
        }

        public int Code { get; }
        public string Json { get; }

        /// <summary>
        /// Seconds until the expiration of the leasing. Zero means there is no expiration.
        /// </summary>
        public long RemainingSeconds { get; }

        public override string ToString()
        {
            // Produces a header line with the code and remaining seconds, followed by the raw JSON
            // on the next line.
            return $"URL = http://localhost:63296/api/v1/info; code = {Code}; validSeconds = {RemainingSeconds}\r\n{Json}";
        }
    }

    public static class GuardantLicense
    {
        private const string RENDER_LIBRARY_FILE_NAME = "Welletec.Pilot.Render.dll";
        private const int ERROR_BUFFER_SIZE = 512;
        /// <summary>
        /// 16 MiB for diagnostics, which carry one JSON line per server; session info gets 64 KiB.
        /// </summary>
        private const int DIAGNOSTICS_BUFFER_SIZE = 16 * 1024 * 1024;
        private const int INFO_BUFFER_SIZE = 64 * 1024;

        [DllImport("kernel32", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr LoadLibrary(string fileName);

        [DllImport(RENDER_LIBRARY_FILE_NAME, CallingConvention = CallingConvention.Cdecl)]
        private static extern int license_login(uint featureId, [MarshalAs(UnmanagedType.LPStr)] string visibilityJson, byte[] errBuffer, int errBufferSize);

        [DllImport(RENDER_LIBRARY_FILE_NAME, CallingConvention = CallingConvention.Cdecl)]
        private static extern int license_check(byte[] errBuffer, int errBufferSize);

        [DllImport(RENDER_LIBRARY_FILE_NAME, CallingConvention = CallingConvention.Cdecl)]
        private static extern void license_logout();

        [DllImport(RENDER_LIBRARY_FILE_NAME, CallingConvention = CallingConvention.Cdecl)]
        private static extern int license_diagnostics([MarshalAs(UnmanagedType.LPStr)] string visibilityJson, byte[] buffer, int bufferSize);

        [DllImport(RENDER_LIBRARY_FILE_NAME, CallingConvention = CallingConvention.Cdecl)]
        private static extern int license_info(byte[] buffer, int bufferSize, out long remainingSeconds);

        static GuardantLicense()
        {
            // Preloads the native library of the process bitness from the x86/x64 subfolder,
            // so that the DllImport declarations below resolve to it.
            var architecture = Environment.Is64BitProcess ? "x64" : "x86";
            LoadLibrary(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, architecture, RENDER_LIBRARY_FILE_NAME));
        }

        /// <summary>
        /// A null visibilityJson is marshalled as a null pointer; the native code is returned
        /// together with the zero-terminated text from the 512-byte error buffer.
        /// </summary>
        public static LicenseResult Login(uint featureId, string visibilityJson = null)
        {
            var error = new byte[ERROR_BUFFER_SIZE];
            return new LicenseResult(license_login(featureId, visibilityJson, error, error.Length), ToMessage(error));
        }

        public static LicenseResult Check()
        {
            var error = new byte[ERROR_BUFFER_SIZE];
            return new LicenseResult(license_check(error, error.Length), ToMessage(error));
        }

        public static void Logout()
        {
            license_logout();
        }

        /// <summary>
        /// Returns the connection report of every license server.
        /// </summary>
        /// <param name="visibilityJson">Same JSON as login</param>
        public static string GetDiagnostics(string visibilityJson = null)
        {
            var buffer = new byte[DIAGNOSTICS_BUFFER_SIZE];
            // The report is decoded from the buffer, so text written without a terminating zero is
            // read across the full 16 MiB.
            license_diagnostics(visibilityJson, buffer, buffer.Length);
            return ToText(buffer, Encoding.UTF8);
        }

        /// <summary>
        /// Diagnostics like <see cref="GetDiagnostics"/>, but reduced to the licenses that cover the feature.
        /// </summary>
        /// <param name="featureId">Id of the requesting feature</param>
        public static string GetFeatureDiagnostics(uint featureId, string visibilityJson = null)
        {
            return GuardantFeatureReport.Describe(GetDiagnostics(visibilityJson), featureId);
        }

        /// <summary>
        /// Information about the current license session and the seconds left until its expiration.
        /// </summary>
        public static GuardantInfo GetInfo()
        {
            var buffer = new byte[INFO_BUFFER_SIZE];
            var code = license_info(buffer, buffer.Length, out var remainingSeconds);
            return new GuardantInfo(code, ToText(buffer, Encoding.UTF8), remainingSeconds);
        }

        private static string ToMessage(byte[] error)
        {
            return ToText(error, Encoding.ASCII);
        }

        private static string ToText(byte[] buffer, Encoding encoding)
        {
            // For example, bytes 'o', 'k', 0 give length 2 and the text "ok"; a buffer with no
            // zero byte is decoded whole, and one starting with zero gives an empty string.
            var length = Array.IndexOf(buffer, (byte)0);
            return encoding.GetString(buffer, 0, length < 0 ? buffer.Length : length);
        }
    }
}
