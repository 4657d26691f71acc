/*
 * Tests the licence logic: startup login and check results, the no-licence window's retry and
 * server commands, reasons for refusal codes, and server lists merged into visibility JSON. It
 * also covers parsing licence information, the diagnostics report and the missing wizard. The
 * native layer refuses every login with REFUSAL. PilotPdfLicense keeps LastResult, IsLoggedIn and
 * Info in static state shared by all tests, so each test asserts a refused, logged-out state. The
 * environment variable for servers is process-wide, so its test restores the old value in a
 * finally block.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Welletec.Pilot.PilotPDF.Licensing;
using Welletec.Pilot.PilotPDF.Properties;
using Xunit;

namespace Welletec.Pilot.PilotPDF.Tests
{
    /// <summary>
    /// The licence jobs against the always-refusing stand-in of the native layer
    /// (stubs/Welletec.Pilot.Render, mapped by the test project's Welletec.Pilot.PilotPDF.exe.config).
    /// </summary>
    public class LicenceTests
    {
        private const string REFUSAL = "license server stand-in: no licence available";
        /// <summary>
        /// Upper bound for background login work, so a hung task fails the test instead of blocking
        /// it.
        /// </summary>
        private static readonly TimeSpan WAIT = TimeSpan.FromSeconds(20);

        [Fact]
        public void StartupLoginIsRefusedWithTheNotFoundReason()
        {
            var settings = new SettingsProviderDouble().Settings;

            // The login runs as a task; Wait returns false if it has not finished within WAIT.
            Task<LicenseResult> login = PilotPdfLicense.BeginStartupLogin(settings);

            Assert.True(login.Wait(WAIT));
            LicenseResult result = login.Result;
            Assert.False(result.IsOk);
            Assert.Equal(REFUSAL, result.Message);
            // The static LastResult is the very object the task returned.
            Assert.Same(result, PilotPdfLicense.LastResult);
            Assert.False(PilotPdfLicense.IsLoggedIn);
            Assert.Null(PilotPdfLicense.Info);
            // LicenseViewModel.Show: a not-found code is the welcome text, not an error.
            Assert.True(PilotPdfLicense.IsNotFound(result));
            Assert.Equal(Resources.LicenseNotFound, PilotPdfLicense.GetReason(result));
        }

        [Fact]
        public async Task CheckAndRetryInTheNoLicenseWindowStayRefused()
        {
            var provider = new SettingsProviderDouble();
            // Check runs the login synchronously and returns the refusal directly.
            LicenseResult failure = PilotPdfLicense.Check(provider.Settings);
            Assert.False(failure.IsOk);
            Assert.False(PilotPdfLicense.IsLoggedIn);

            int edits = 0;
            // The callback plays the server-edit dialog. ++edits > 0 is true after every
            // increment, so each call counts itself and reports a saved edit.
            var window = new NoLicenseViewModel(provider, failure, isStartup: true, () => ++edits > 0);
            Assert.Equal(Resources.LicenseNotFound, window.Reason);
            // Details joins the numeric code, " - " and the refusal message.
            Assert.Equal(failure.Code + " - " + REFUSAL, window.Details);
            // Opened at startup, the cancel button reads as exit.
            Assert.Equal(Resources.LicenseExit, window.CancelCaption);

            // Retry, and a saved server edit, each log in again and end refused with the commands enabled.
            foreach (var command in new[] { window.RetryCommand, window.ServerCommand })
            {
                // Subscribing before Execute ensures no property change from the command is
                // missed.
                Task idle = WhenIdle(window);
                command.Execute(null);
                // WhenAny returns the idle task only if it finished before the delay.
                Assert.Same(idle, await Task.WhenAny(idle, Task.Delay(WAIT)));
                Assert.NotSame(failure, PilotPdfLicense.LastResult);
                // Each run must produce a new result object, kept to compare against on the next
                // pass.
                failure = PilotPdfLicense.LastResult;
                Assert.Equal(Resources.LicenseNotFound, window.Reason);
                Assert.True(window.RetryCommand.CanExecute(null));
                Assert.True(window.ServerCommand.CanExecute(null));
            }
            // Only ServerCommand calls the edit callback, so one pass through the loop gives one
            // call.
            Assert.Equal(1, edits);
            Assert.False(PilotPdfLicense.IsLoggedIn);
        }

        [Theory]
        [InlineData(27, nameof(Resources.LicenseNotFound))]
        [InlineData(3, nameof(Resources.LicenseBusy))]
        [InlineData(58, nameof(Resources.LicenseExpired))]
        [InlineData(14, nameof(Resources.LicenseServerUnavailable))]
        [InlineData(1, nameof(Resources.LicenseUnavailable))]
        public void EachRefusalCodeGivesItsReason(int code, string reason)
        {
            // The expected text is fetched by resource name in Resources.Culture, so the test
            // holds in any UI language.
            Assert.Equal(
                Resources.ResourceManager.GetString(reason, Resources.Culture),
                PilotPdfLicense.GetReason(new LicenseResult(code, REFUSAL), new[] { "tcp@a" }));
        }

        [Fact]
        public void SavedServersAndTheEnvironmentGoIntoTheLoginVisibility()
        {
            var provider = new SettingsProviderDouble();
            // Spaces, trailing semicolons and empty entries are all in the input; parsing trims
            // and drops them, leaving tcp@a and tcp@b.
            var dialog = new LicenseServerViewModel(provider) { Servers = " tcp@a ; tcp@b;;", DetectServer = false };
            bool saved = false;
            dialog.Saved += (sender, args) => saved = true;

            // OK saves the settings once, raises Saved and stores the switched-off detection flag.
            dialog.OkCommand.Execute(null);

            Assert.True(saved);
            Assert.Equal(1, provider.Saves);
            Assert.False(provider.Settings.DetectLicenseServer);
            // A fresh view model reads the saved servers back from the settings.
            Assert.Equal(new[] { "tcp@a", "tcp@b" }, LicenseVisibility.ParseServers(new LicenseServerViewModel(provider).Servers));

            // The old value is kept so the finally block can restore it.
            string previous = Environment.GetEnvironmentVariable(PilotPdfLicense.SERVER_ENVIRONMENT_VARIABLE);
            try
            {
                Environment.SetEnvironmentVariable(PilotPdfLicense.SERVER_ENVIRONMENT_VARIABLE, "tcp@env; TCP@B");
                Assert.True(new LicenseServerViewModel(provider).HasEnvironmentServers);

                // As PilotPdfLicense.Login builds it: environment first, duplicates dropped.
                string servers = LicenseVisibility.MergeServers(PilotPdfLicense.EnvironmentServers, provider.Settings.LicenseServers);
                // The environment list comes first. TCP@B duplicates the saved tcp@b ignoring
                // case, so only the environment spelling is kept, giving tcp@env, TCP@B, tcp@a.
                // With detection off the method is "address".
                Assert.Equal(
                    "{\"visibility\":{\"addresses\":[\"tcp@env\",\"TCP@B\",\"tcp@a\"],\"method\":\"address\"}}",
                    LicenseVisibility.ToJson(servers, provider.Settings.DetectLicenseServer));
            }
            finally
            {
                Environment.SetEnvironmentVariable(PilotPdfLicense.SERVER_ENVIRONMENT_VARIABLE, previous);
            }
            // With the variable restored, the test expects no environment servers.
            Assert.False(new LicenseServerViewModel(provider).HasEnvironmentServers);
        }

        [Theory]
        [InlineData("", true, null)]
        [InlineData("tcp@a", true, "{\"visibility\":{\"addresses\":[\"tcp@a\"],\"method\":\"gna\"}}")]
        [InlineData(" ; ", false, "{\"visibility\":{\"addresses\":[],\"method\":\"address\"}}")]
        [InlineData("tcp@\"a\\b", false, "{\"visibility\":{\"addresses\":[\"tcp@\\\"a\\\\b\"],\"method\":\"address\"}}")]
        public void VisibilityIsAutoDetectOrTheAddressList(string servers, bool detect, string json)
        {
            Assert.Equal(json, LicenseVisibility.ToJson(servers, detect));
        }

        [Fact]
        public void LicenceInfoIsFoundAtAnyDepthAndListedAsDetails()
        {
            // In a verbatim string a doubled quote is one quote character.
            const string json = @"{""session"":{""license"":{""licenseId"":255,""isNetwork"":true,""isDemo"":false,
                ""server"":{""serverAddress"":[""  "",""  tcp@lic.example ""]}},
                ""products"":[{""licensedFeatures"":{""featureId"":4000,""validUpToDate"":1700000000,""multiplicity"":2}},
                              {""licensedFeatures"":{""featureId"":5001,""validUpToDate"":1735689600,""multiplicity"":10}}]}}";

            // Fields are found at any depth. licenseId 255 becomes eight hex digits, "000000FF",
            // and the first non-blank serverAddress is trimmed. Expiry and seats come from the
            // product whose featureId matches PILOT_PDF_FEATURE; the expectations fit the second
            // product, whose validUpToDate in Unix seconds and multiplicity 10 are used.
            LicenseInfo info = LicenseInfo.Parse(json, PilotPdfLicense.PILOT_PDF_FEATURE, 0, DateTime.UtcNow);

            Assert.Equal("000000FF", info.LicenseId);
            Assert.True(info.IsNetwork);
            Assert.False(info.IsTrial);
            Assert.Equal("tcp@lic.example", info.Server);
            Assert.Equal(new DateTime(2025, 1, 1), info.ExpiresAt);
            Assert.Equal(10, info.Seats);
            Assert.Equal(
                new[] { Resources.LicenseNumber, Resources.LicenseType, Resources.LicenseServer, Resources.LicenseTerm, Resources.LicenseSeats },
                LicenseViewModel.GetDetails(info).Select(detail => detail.Label));
            // ToText writes each detail as "label: value".
            Assert.Contains(Resources.LicenseSeats + ": 10", LicenseViewModel.ToText(LicenseViewModel.GetDetails(info)));

            // A local trial: no server or seats; the expiry comes from the leasing countdown.
            var now = new DateTime(2024, 3, 1, 12, 0, 0, DateTimeKind.Utc);
            // isDemo true with isNetwork false gives a trial whose server and multiplicity are
            // ignored: Server is null and Seats is 0. The countdown of 86400 × 10 seconds is ten
            // days.
            LicenseInfo trial = LicenseInfo.Parse(@"{""a"":{""isDemo"":true,""isNetwork"":false,""server"":""tcp@x"",
                ""licensedFeatures"":{""featureId"":5001,""multiplicity"":3}}}", PilotPdfLicense.PILOT_PDF_FEATURE, 86400 * 10, now);
            Assert.True(trial.IsTrial);
            Assert.Null(trial.Server);
            Assert.Equal(0, trial.Seats);
            // The expected value has no time of day, so ExpiresAt holds only the date of now plus
            // ten days, not noon.
            Assert.Equal(new DateTime(2024, 3, 11), trial.ExpiresAt);
            // Ten days left counts as expiring soon.
            Assert.True(trial.IsExpiringSoon(now));
        }

        [Fact]
        public void DiagnosticsReportListsTheFeatureEntriesAndKeepsOtherLines()
        {
            // The first line is a server address followed by JSON; then come an empty line and a
            // line that is not JSON. The second licences entry has no licenseInfo.
            string diagnostics =
                "tcp@lic.example {\"licenses\":[{\"licenseInfo\":{\"licenseId\":255,\"customerCompanyName\":\"Acme\",\"products\":[{\"number\":77,\"name\":\"Pilot\",\"features\":["
                + "{\"number\":5001,\"name\":\"PDF\",\"licenseType\":1,\"maxConcurrentResource\":10,\"floatingResource\":8,\"reservedResource\":1,\"detachedResource\":0,\"sessionsCount\":3,\"validUpToDate\":1735689600},"
                + "{\"number\":4000,\"name\":\"Other\"}]}]},\"flagsAsFields\":{\"remote\":true}},{\"flagsAsFields\":{}}]}\r\n"
                + "\r\ntcp@down: {connection refused}\n";

            // Splitting on Environment.NewLine with empty entries removed leaves only the text
            // lines of the report.
            string[] report = GuardantFeatureReport.Describe(diagnostics, PilotPdfLicense.PILOT_PDF_FEATURE)
                .Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);

            // Expected are a server summary, one six-space-indented entry line built from four
            // formatted pieces, and the line that was not JSON, kept as it was.
            Assert.Equal(new[]
            {
                string.Format(Resources.LicenseDiagnosticServer, "tcp@lic.example", 2, 1, 5001),
                "      " + string.Format(Resources.LicenseDiagnosticEntry, 255, "Acme", Resources.LicenseFloating)
                    + string.Format(Resources.LicenseDiagnosticFeature, 77, "Pilot", 5001, "PDF", 1)
                    + string.Format(Resources.LicenseDiagnosticResources, 10, 8, 1)
                    + string.Format(Resources.LicenseDiagnosticSessions, 0, 3, "2025-01-01"),
                "tcp@down: {connection refused}"
            }, report);
        }

        [Fact]
        public async Task MissingWizardIsReported()
        {
            // The test relies on the wizard not being installed where the tests run.
            Assert.False(File.Exists(PilotPdfLicense.LicenseWizardPath));

            Assert.False(await PilotPdfLicense.RunLicenseWizard());

            var window = new NoLicenseViewModel(new SettingsProviderDouble(), new LicenseResult(27, REFUSAL), false, () => false);
            window.WizardCommand.Execute(null);
            // The wizard command puts the not-found message with the expected path into Details.
            Assert.Equal(string.Format(Resources.LicenseWizardNotFound, PilotPdfLicense.LicenseWizardPath), window.Details);
        }

        /// <summary>
        /// Completes when Reason changes after a busy state was seen and the window is no longer
        /// busy. The handler then detaches itself, and TrySetResult tolerates a second completion.
        /// </summary>
        private static Task WhenIdle(NoLicenseViewModel window)
        {
            var idle = new TaskCompletionSource<bool>();
            bool wasBusy = false;
            PropertyChangedEventHandler handler = null;
            handler = (sender, args) =>
            {
                // Any change other than Reason records whether the window was ever busy, so a
                // Reason change from before the command ran does not count as idle.
                if (args.PropertyName != nameof(NoLicenseViewModel.Reason))
                    wasBusy |= window.IsBusy;
                else if (wasBusy && !window.IsBusy)
                {
                    window.PropertyChanged -= handler;
                    idle.TrySetResult(true);
                }
            };
            window.PropertyChanged += handler;
            return idle.Task;
        }
    }
}
