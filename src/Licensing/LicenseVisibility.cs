using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Welletec.Pilot.PilotPDF.Licensing
{
    /// <summary>
    /// Which License Servers the availability search looks at.
    /// </summary>
    public static class LicenseVisibility
    {
        /// <summary>
        /// Only ';' separates servers; commas and spaces stay part of the name and are trimmed only
        /// at the ends.
        /// </summary>
        private static readonly char[] SERVER_SEPARATORS = { ';' };

        /// <summary>
        /// Splits the servers list into separate servers, dropping the blank ones and the duplicates.
        /// </summary>
        public static IReadOnlyList<string> ParseServers(string servers)
        {
            if (string.IsNullOrWhiteSpace(servers))
                return Array.Empty<string>();

            return servers
                .Split(SERVER_SEPARATORS, StringSplitOptions.RemoveEmptyEntries)
                .Select(server => server.Trim())
                .Where(server => server.Length > 0)
                .Distinct(StringComparer.OrdinalIgnoreCase)
                .ToList();
        }

        /// <summary>
        /// Merges the servers given by the environment variable with the ones configured in the application settings.
        /// </summary>
        public static string MergeServers(string environmentServers, string settingsServers)
        {
            // Environment servers come first and win over the settings on duplicates; "a;b" and
            // "B;c" give "a;b;c".
            var servers = ParseServers(environmentServers)
                .Concat(ParseServers(settingsServers))
                .Distinct(StringComparer.OrdinalIgnoreCase);

            return string.Join(";", servers);
        }

        /// <summary>
        /// The "visibility" value of a checker login JSON.
        /// null means a detected license server is allowed.
        /// </summary>
        public static string ToJson(string servers, bool detectServer)
        {
            IReadOnlyList<string> addresses = ParseServers(servers);
            // Only with no addresses and detection on is null returned; with detection off, an
            // empty address list is still written.
            if (addresses.Count == 0 && detectServer)
                return null;

            var builder = new StringBuilder("{\"visibility\":{\"addresses\":[");
            builder.Append(string.Join(",", addresses.Select(Quote)));
            builder.Append("],\"method\":\"");
            // Detection on sends the listed addresses with the "gna" method; off restricts the
            // search to the addresses.
            builder.Append(detectServer ? "gna" : "address");
            builder.Append("\"}}");
            return builder.ToString();
        }

        private static string Quote(string value)
        {
            var builder = new StringBuilder("\"");
            foreach (char symbol in value)
            {
                if (symbol == '"' || symbol == '\\')
                    builder.Append('\\').Append(symbol);
                else if (symbol < ' ')
                    builder.AppendFormat("\\u{0:x4}", (int)symbol);
                else
                    builder.Append(symbol);
            }
            return builder.Append('"').ToString();
        }
    }
}
