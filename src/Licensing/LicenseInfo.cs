using System;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Welletec.Pilot.PilotPDF.Licensing
{
    /// <summary>
    /// A license in a form convenient for the UI: whether it is network, trial, how long it has left,
    /// on which server it is held. Parsed out of the JSON returned by <see cref="GuardantLicense.GetInfo"/>.
    /// Keys are looked up at any nesting level.
    /// </summary>
    public sealed class LicenseInfo
    {
        /// <summary>
        /// The expiry warning is shown only within the last thirty days.
        /// </summary>
        public static readonly TimeSpan EXPIRY_WARNING = TimeSpan.FromDays(30);

        /// <summary>Known keys of the server address, tried in order.</summary>
        private static readonly string[] SERVER_PROPERTIES = { "serverAddress", "server", "serverAddr", "address", "host" };

        private LicenseInfo(string licenseId, bool isNetwork, bool isTrial, string server, DateTime? expiresAt, int seats)
        {
            LicenseId = licenseId;
            IsNetwork = isNetwork;
            IsTrial = isTrial;
            Server = server;
            ExpiresAt = expiresAt;
            Seats = seats;
        }

        public string LicenseId { get; }
        public bool IsNetwork { get; }
        public bool IsTrial { get; }
        public string Server { get; }

        /// <summary>The leasing expiration date (UTC date), or null when the license does not expire.</summary>
        public DateTime? ExpiresAt { get; }
        public int Seats { get; }

        public bool IsExpiringSoon(DateTime nowUtc)
        {
            // Compares against today's date, so an expiry exactly 30 days away no longer warns
            // while 29 days does.
            return ExpiresAt.HasValue && ExpiresAt.Value - nowUtc.Date < EXPIRY_WARNING;
        }

        /// <param name="featureId">Number of the feature this copy uses</param>
        public static LicenseInfo Parse(string json, uint featureId, long remainingSeconds, DateTime nowUtc)
        {
            JToken root = null;
            try
            {
                // Empty, whitespace or invalid JSON still yields an object whose expiry comes only
                // from remainingSeconds.
                if (!string.IsNullOrWhiteSpace(json))
                    root = JToken.Parse(json);
            }
            catch (Exception)
            {
                root = null;
            }

            if (root == null)
                return new LicenseInfo(null, false, false, null, ExpiryFrom(remainingSeconds, 0, nowUtc), 0);

            // "$.." searches every nesting level; the first integer licenseId wins.
            var id = root.SelectTokens("$..licenseId").Select(ToUInt).FirstOrDefault(entry => entry.HasValue);
            var isNetwork = FirstBool(root, "$..isNetwork");
            var isTrial = FirstBool(root, "$..isDemo");

            var features = root.SelectTokens("$..licensedFeatures").ToList();
            // Falls back to the first feature list when none has this featureId, so some expiry is
            // still found.
            var feature = features.FirstOrDefault(token => ToUInt(token["featureId"]) == featureId) ?? features.FirstOrDefault();
            var validUpTo = ToLong(feature?["validUpToDate"]) ?? 0;
            // Seats are counted only for network licenses; local ones always report 0.
            var seats = isNetwork ? (int)(ToLong(feature?["multiplicity"]) ?? 0) : 0;

            // The id is printed as 8 uppercase hex digits, for example 255 becomes 000000FF.
            return new LicenseInfo(
                id?.ToString("X8"),
                isNetwork,
                isTrial,
                isNetwork ? FindServer(root) : null,
                ExpiryFrom(remainingSeconds, validUpTo, nowUtc),
                seats);
        }

        /// <summary>
        /// An absolute date from the JSON takes priority over the leasing countdown; both zero
        /// means no expiry.
        /// </summary>
        private static DateTime? ExpiryFrom(long remainingSeconds, long validUpToUnix, DateTime nowUtc)
        {
            if (validUpToUnix > 0)
                return DateTimeOffset.FromUnixTimeSeconds(validUpToUnix).UtcDateTime.Date;

            return remainingSeconds > 0 ? nowUtc.AddSeconds(remainingSeconds).Date : (DateTime?)null;
        }

        private static string FindServer(JToken root)
        {
            foreach (var name in SERVER_PROPERTIES)
            {
                // A key may hold one string or an array of strings; the first non-blank trimmed
                // string is used.
                var value = root.SelectTokens("$.." + name)
                    .SelectMany(token => token.Type == JTokenType.Array ? token.Children() : Enumerable.Repeat(token, 1))
                    .Where(token => token.Type == JTokenType.String)
                    .Select(token => ((string)token).Trim())
                    .FirstOrDefault(text => text.Length > 0);
                if (value != null)
                    return value;
            }

            return null;
        }

        private static bool FirstBool(JToken root, string path)
        {
            var token = root.SelectTokens(path).FirstOrDefault(value => value.Type == JTokenType.Boolean);
            return token != null && (bool)token;
        }

        private static uint? ToUInt(JToken token)
        {
            var value = ToLong(token);
            // The cast is unchecked, so a negative or over-large value wraps rather than failing.
            return value.HasValue ? (uint?)(uint)value.Value : null;
        }

        private static long? ToLong(JToken token)
        {
            // Only JSON integers count; numbers stored as strings or floats give null.
            return token == null || token.Type != JTokenType.Integer ? (long?)null : (long)token;
        }
    }
}
