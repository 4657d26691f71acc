/*
 * Turns the multi-line license diagnostics text into a report about one feature number. Describe
 * walks every non-empty line, treats the text from the first brace onward as JSON and lets TryRead
 * deserialise it into the data contract classes below. Lines that give no license list are copied
 * through, shortened when long. For parsed lines it writes a header built from the text before the
 * brace and two counts. It then writes one indented entry per matching feature, each formatted by
 * the private Describe overload.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Text;
using Welletec.Pilot.PilotPDF.Properties;

namespace Welletec.Pilot.PilotPDF.Licensing
{
    /// <summary>
    /// Разбирает отчёт <see cref="GuardantLicense.GetDiagnostics"/> (одна строка JSON на каждый
    /// лицензионный сервер) и выделяет записи, относящиеся к одному продукту, по номеру его функции.
    /// Если какая-то строка не является JSON-ом лицензии (ошибка, пустой ответ, текст), её выводят
    /// как есть.
    /// </summary>
    public static class GuardantFeatureReport
    {
        /// <summary>
        /// Строки, которые не являются лицензионным JSON-ом, обрезаются до этой длины.
        /// </summary>
        private const int MAX_OTHER_LINE_LENGTH = 2000;

        public static string Describe(string diagnostics, uint featureId)
        {
            var report = new StringBuilder();

            // Splitting on both CR and LF with empty entries removed keeps CRLF pairs from
            // producing blank report lines.
            foreach (var line in diagnostics.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var jsonStart = line.IndexOf('{');
                // The text before the first brace serves as the server label, and a line without a
                // brace is never parsed.
                var licenses = jsonStart < 0 ? null : TryRead(line.Substring(jsonStart));

                // Null covers both unparsable text and valid JSON that has no licenses array.
                if (licenses?.Licenses == null)
                {
                    // For example, a 2500-character error line becomes its first 2000 characters
                    // plus an ellipsis.
                    report.AppendLine(line.Length > MAX_OTHER_LINE_LENGTH
                        ? line.Substring(0, MAX_OTHER_LINE_LENGTH) + "…"
                        : line);
                    continue;
                }

                // Keeps features whose number equals featureId across all products of all
                // licenses; a license without info contributes nothing, so the entry formatter
                // always gets a non-null Info.
                var matched = licenses.Licenses
                    .SelectMany(license => (license.Info?.Products ?? Array.Empty<GuardantProduct>())
                        .SelectMany(product => (product.Features ?? Array.Empty<GuardantFeature>())
                            .Where(feature => feature.Number == featureId)
                            .Select(feature => Describe(license, product, feature))))
                    .ToList();

                // The arguments are, in order, the trimmed server label, the license count, the
                // match count and the feature number; the header appears even with zero matches.
                report.AppendLine(string.Format(Resources.LicenseDiagnosticServer,
                    line.Substring(0, jsonStart).TrimEnd(), licenses.Licenses.Length, matched.Count, featureId));

                foreach (var entry in matched)
                    report.AppendLine("      " + entry);
            }

            return report.ToString();
        }

        /// <summary>
        /// Concatenates four resource formats: license and location, product and feature, resource
        /// counters, then detached resource, sessions and expiry.
        /// </summary>
        private static string Describe(GuardantLicenseEntry license, GuardantProduct product, GuardantFeature feature)
        {
            // Missing flags or remote set to false count as local.
            var location = license.Flags?.Remote == true ? Resources.LicenseFloating : Resources.LicenseLocal;
            // validUpToDate is Unix seconds. Zero, which an absent key also gives, or a negative
            // value reads as unlimited; otherwise the UTC date is printed in invariant culture.
            var validUpTo = feature.ValidUpToDate > 0
                ? DateTimeOffset.FromUnixTimeSeconds(feature.ValidUpToDate).UtcDateTime.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture)
                : Resources.LicenseUnlimited;

            return string.Format(Resources.LicenseDiagnosticEntry, license.Info.LicenseId, license.Info.CustomerCompanyName, location)
                + string.Format(Resources.LicenseDiagnosticFeature, product.Number, product.Name, feature.Number, feature.Name, feature.LicenseType)
                + string.Format(Resources.LicenseDiagnosticResources, feature.MaxConcurrentResource, feature.FloatingResource, feature.ReservedResource)
                + string.Format(Resources.LicenseDiagnosticSessions, feature.DetachedResource, feature.SessionsCount, validUpTo);
        }

        /// <summary>
        /// Only a SerializationException is turned into null, which makes Describe print the raw
        /// line.
        /// </summary>
        private static GuardantLicenseList TryRead(string json)
        {
            try
            {
                using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(json)))
                    return (GuardantLicenseList)new DataContractJsonSerializer(typeof(GuardantLicenseList)).ReadObject(stream);
            }
            catch (SerializationException)
            {
                return null; // message, empty body or HTML — shown as is
            }
        }
    }

    /// <summary>JSON from license_diagnostics: {"licenses":[{"licenseInfo":{...},"flagsAsFields":{...}}]}</summary>
    [DataContract]
    class GuardantLicenseList
    {
        /// <summary>
        /// Keys absent from the JSON leave defaults (null arrays, zero numbers, false), which the
        /// report treats as empty or unlimited.
        /// </summary>
        [DataMember(Name = "licenses")] public GuardantLicenseEntry[] Licenses { get; set; }
    }

    [DataContract]
    class GuardantLicenseEntry
    {
        [DataMember(Name = "licenseInfo")] public GuardantLicenseDetails Info { get; set; }
        [DataMember(Name = "flagsAsFields")] public GuardantLicenseFlags Flags { get; set; }
    }

    [DataContract]
    class GuardantLicenseFlags
    {
        [DataMember(Name = "remote")] public bool Remote { get; set; }
    }

    [DataContract]
    class GuardantLicenseDetails
    {
        [DataMember(Name = "licenseId")] public long LicenseId { get; set; }
        [DataMember(Name = "customerCompanyName")] public string CustomerCompanyName { get; set; }
        [DataMember(Name = "products")] public GuardantProduct[] Products { get; set; }
    }

    [DataContract]
    class GuardantProduct
    {
        [DataMember(Name = "number")] public long Number { get; set; }
        [DataMember(Name = "name")] public string Name { get; set; }
        [DataMember(Name = "features")] public GuardantFeature[] Features { get; set; }
    }

    [DataContract]
    class GuardantFeature
    {
        [DataMember(Name = "number")] public long Number { get; set; }
        [DataMember(Name = "name")] public string Name { get; set; }
        [DataMember(Name = "licenseType")] public int LicenseType { get; set; }
        [DataMember(Name = "maxConcurrentResource")] public long MaxConcurrentResource { get; set; }
        [DataMember(Name = "floatingResource")] public long FloatingResource { get; set; }
        [DataMember(Name = "reservedResource")] public long ReservedResource { get; set; }
        [DataMember(Name = "detachedResource")] public long DetachedResource { get; set; }
        [DataMember(Name = "sessionsCount")] public long SessionsCount { get; set; }
        [DataMember(Name = "validUpToDate")] public long ValidUpToDate { get; set; }
    }
}
