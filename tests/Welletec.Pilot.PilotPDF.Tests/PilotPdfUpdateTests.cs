/*
 * Tests drive the update manager against an HttpListener on a free loopback port. The listener
 * serves byte arrays from an in-memory map keyed by URL path and answers 404 for any other path.
 * The constructor starts the server on a pool thread, points the "UpdateServerUrl" setting at it
 * and subscribes to the shared update listener. Every state the listener raises is queued in
 * _events. Outcome and TakeUntil drain that queue in order with a ten-second deadline and record
 * each drained state in _seen, so a test reads results in the order the manager raised them.
 * Dispose removes the setting, closes the server and deletes the temp folder.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Configuration;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using Welletec.Pilot.Updater.Interface;
using Xunit;

namespace Welletec.Pilot.PilotPDF.Tests
{
    /// <summary>
    /// The update manager and listener against an update server on 127.0.0.1, which the manager
    /// is pointed at through the "UpdateServerUrl" appSettings entry.
    /// </summary>
    public class PilotPdfUpdateTests : IDisposable
    {
        /// <summary>
        /// The version list without its closing tag, so tests can append an optional beta element
        /// before closing it. Renaming 15.1.0 to 14.0.0 leaves 15.0.0 as the newest release, equal
        /// to the version passed in Manager.
        /// </summary>
        private const string Releases = "<versions><releases><v id=\"15.0.0\" date=\"2024-01-10\"/><v id=\"15.1.0\" date=\"2024-05-01\"/></releases>";

        /// <summary>
        /// Served paths begin with the bitness of the test process, e.g.
        /// "/x64/releases/pilotpdf-15.1.0.zip" in a 64-bit run.
        /// </summary>
        private static readonly string Platform = Environment.Is64BitProcess ? "x64" : "x86";
        private static readonly string ListPath = "/" + Platform + "/pilot-pdf_check_update_versions_list.xml";

        /// <summary>
        /// The GUID makes the folder unique per test instance, because xUnit creates a new instance
        /// for each test.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "pilotpdf-update-tests-" + Guid.NewGuid().ToString("N"));
        private readonly string _updateDir;
        private readonly HttpListener _server = new HttpListener();
        /// <summary>
        /// Concurrent because the Serve task reads it on a pool thread while the test thread writes
        /// entries.
        /// </summary>
        private readonly ConcurrentDictionary<string, byte[]> _files = new ConcurrentDictionary<string, byte[]>();
        /// <summary>
        /// The listener's event may fire on a thread other than the test's; the test thread blocks
        /// on this collection in TakeUntil.
        /// </summary>
        private readonly BlockingCollection<PilotPdfUpdateStateEventArgs> _events = new BlockingCollection<PilotPdfUpdateStateEventArgs>();
        /// <summary>
        /// Holds every drained event, matched or not, in order. It feeds the timeout message and
        /// lets a test find progress events that Outcome already drained.
        /// </summary>
        private readonly List<PilotPdfUpdateStateEventArgs> _seen = new List<PilotPdfUpdateStateEventArgs>();
        private readonly PilotPdfUpdateListener _listener = new PilotPdfUpdateListener();

        public PilotPdfUpdateTests()
        {
            // CreateDirectory also creates _dir, the parent that Dispose deletes recursively.
            _updateDir = Directory.CreateDirectory(Path.Combine(_dir, "update")).FullName;
            // HttpListener prefixes must end with "/".
            var url = "http://127.0.0.1:" + FreePort() + "/";
            _server.Prefixes.Add(url);
            _server.Start();
            // GetContext blocks, so Serve runs off the test thread. It ends when Close in Dispose
            // makes GetContext throw.
            Task.Run(() => Serve());
            // The setting is process-wide, so Dispose must remove it again.
            SetUpdateServerUrl(url);
            _listener.PilotPdfUpdaterStateChanged += (sender, e) => _events.Add(e);
        }

        public void Dispose()
        {
            // Without this, the entry would keep pointing at a port that no longer listens.
            SetUpdateServerUrl(null);
            _server.Close();
            Directory.Delete(_dir, true);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void TheSameVersionOrNoListMeansUpToDate(bool listServed)
        {
            // Without the list, Serve answers 404, and that must also end as UpToDate rather than
            // as an error.
            if (listServed)
                _files[ListPath] = Encoding.UTF8.GetBytes(Releases.Replace("15.1.0", "14.0.0") + "</versions>");

            Manager(beta: false).CheckIfClientIsUpToDate();

            Assert.Equal(PilotPdfUpdateState.UpToDate, Outcome().State);
        }

        /// <summary>
        /// A newer beta is offered and fetched from beta/ when the setting asks for it; with no
        /// &lt;beta&gt; list the release is offered and fetched from releases/.
        /// </summary>
        [Theory]
        [InlineData("<beta><v id=\"15.2.0\" date=\"2024-06-01\"/></beta>", PilotPdfUpdateState.NewBetaAvailable, "beta/pilotpdf-15.2.0.zip")]
        [InlineData("", PilotPdfUpdateState.NewReleaseAvailable, "releases/pilotpdf-15.1.0.zip")]
        public void TheBetaChannelIsCheckedAndDownloadedWhenAsked(string betaList, PilotPdfUpdateState offered, string package)
        {
            // With an empty betaList only releases are listed, so a beta-enabled check falls back
            // to the newest release, 15.1.0.
            _files[ListPath] = Encoding.UTF8.GetBytes(Releases + betaList + "</versions>");
            // Only the expected package is served. A download from the other channel would get 404
            // and end in DownloadError instead of DownloadFinished.
            _files["/" + Platform + "/" + package] = Zip("x");
            var manager = Manager(beta: true);

            manager.CheckIfClientIsUpToDate();
            Assert.Equal(offered, Outcome().State);
            // AvailableVersion carries the version offered by the check into the download.
            manager.DownloadUpdate(manager.AvailableVersion);

            Assert.Equal(PilotPdfUpdateState.DownloadFinished, Outcome().State);
        }

        [Fact]
        public void TheDownloadLandsInTheUpdateFolderWithProgress()
        {
            var zip = Zip(new string('x', 200000));
            _files[ListPath] = Encoding.UTF8.GetBytes(Releases + "</versions>");
            _files["/" + Platform + "/releases/pilotpdf-15.1.0.zip"] = zip;
            var manager = Manager(beta: false);
            manager.CheckIfClientIsUpToDate();
            Assert.Equal(PilotPdfUpdateState.NewReleaseAvailable, Outcome().State);
            Assert.Equal(new Version(15, 1, 0), manager.AvailableVersion);

            // The package is fetched from releases/ and saved under its bare file name in the
            // update folder.
            manager.DownloadUpdate(manager.AvailableVersion);

            Assert.Equal(PilotPdfUpdateState.DownloadFinished, Outcome().State);
            Assert.Equal(zip, File.ReadAllBytes(Path.Combine(_updateDir, "pilotpdf-15.1.0.zip")));
            // Outcome may already have drained the 100% progress event into _seen. Otherwise
            // TakeUntil searches the events still queued.
            Func<PilotPdfUpdateStateEventArgs, bool> full = e => e.State == PilotPdfUpdateState.DownloadInProgress && e.Progress == 100;
            Assert.True(_seen.Any(full) || TakeUntil(full) != null, "no progress up to 100");
        }

        [Fact]
        public void ADownloadedPackageIsUnzippedForTheUpdaterAtTheNextStart()
        {
            // The package name is App.Name followed directly by the version and ".zip".
            var zip = Path.Combine(_updateDir, App.Name + "15.1.0.zip");
            File.WriteAllBytes(zip, Zip("new build"));

            // GetUpdatePackage returns the folder holding the unzipped files; the test then
            // expects the zip to be gone.
            var package = new OnStartUpdatePilotPdf().GetUpdatePackage(new UpdatableApp(_updateDir));

            Assert.NotNull(package);
            Assert.Equal("new build", File.ReadAllText(Path.Combine(package, "Welletec.Pilot.PilotPDF.exe")));
            Assert.False(File.Exists(zip));
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void AnUnreachableServerOrBadXmlGivesTheErrorWithItsText(bool badXml)
        {
            // Unclosed elements make the list unparsable. The other case points the URL at a fresh
            // free port where nothing listens, so the connection fails.
            if (badXml)
                _files[ListPath] = Encoding.UTF8.GetBytes("<versions><releases>");
            else
                SetUpdateServerUrl("http://127.0.0.1:" + FreePort() + "/");

            Manager(beta: false).CheckIfClientIsUpToDate();

            AssertErrorWithText(Outcome());
        }

        [Fact]
        public void AFailedDownloadGivesTheErrorWithItsText()
        {
            _files[ListPath] = Encoding.UTF8.GetBytes(Releases + "</versions>");
            var manager = Manager(beta: false);
            manager.CheckIfClientIsUpToDate();
            // Drains NewReleaseAvailable so the next Outcome sees the download's result. No
            // package is served, so the download request gets 404.
            Outcome();

            manager.DownloadUpdate(manager.AvailableVersion);

            AssertErrorWithText(Outcome());
        }

        private PilotPdfUpdateManager Manager(bool beta)
        {
            // The current version is 15.0.0 and packages go to _updateDir; the settings double
            // sets only the beta flag.
            return new PilotPdfUpdateManager(_listener, new SettingsProviderDouble { Settings = { CheckBetaChannel = beta } }, new Version(15, 0, 0), _updateDir);
        }

        private static void AssertErrorWithText(PilotPdfUpdateStateEventArgs outcome)
        {
            // Both failed checks and failed downloads are expected under DownloadError.
            Assert.Equal(PilotPdfUpdateState.DownloadError, outcome.State);
            // The message must be the resource text, a newline and then the failure's own text,
            // which must not be blank.
            var prefix = Properties.Resources.PilotUpdaterUnableToPerformUpdate + Environment.NewLine;
            Assert.StartsWith(prefix, outcome.ErrorMessage);
            Assert.NotEmpty(outcome.ErrorMessage.Substring(prefix.Length).Trim());
        }

        /// <summary>
        /// The first state that ends a check or a download; progress states are kept in _seen.
        /// </summary>
        private PilotPdfUpdateStateEventArgs Outcome()
        {
            // Skips DownloadStarted and DownloadInProgress, which stay in _seen. Any other state,
            // UpToDate and errors included, ends the wait.
            var outcome = TakeUntil(e => e.State != PilotPdfUpdateState.DownloadStarted && e.State != PilotPdfUpdateState.DownloadInProgress);
            Assert.True(outcome != null, "no outcome within 10 s; states: " + string.Join(", ", _seen.Select(e => e.State)));
            return outcome;
        }

        private PilotPdfUpdateStateEventArgs TakeUntil(Func<PilotPdfUpdateStateEventArgs, bool> match)
        {
            var deadline = DateTime.UtcNow.AddSeconds(10);
            // The wait is recomputed from the time left and clamped at zero, since a negative span
            // makes TryTake throw. Past the deadline, TryTake still returns events already queued,
            // then false, so the method returns null.
            while (_events.TryTake(out var e, TimeSpan.FromTicks(Math.Max(0, (deadline - DateTime.UtcNow).Ticks))))
            {
                _seen.Add(e);
                if (match(e))
                    return e;
            }

            return null;
        }

        private void Serve()
        {
            while (_server.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    // Once Close has been called, GetContext throws and the task ends.
                    context = _server.GetContext();
                }
                catch (Exception)
                {
                    return;
                }

                // Lookup uses the path only, so any query string is ignored.
                if (_files.TryGetValue(context.Request.Url.AbsolutePath, out var body))
                {
                    // The length is set before the body is written, so the response is sent with a
                    // fixed length.
                    context.Response.ContentLength64 = body.Length;
                    context.Response.OutputStream.Write(body, 0, body.Length);
                }
                else
                {
                    context.Response.StatusCode = 404;
                }

                // Close sends the response. Requests are served one at a time on this task.
                context.Response.Close();
            }
        }

        /// <summary>
        /// A package holding Welletec.Pilot.PilotPDF.exe with the given text.
        /// </summary>
        private byte[] Zip(string content)
        {
            // Each call zips its own GUID-named folder under _dir, so calls never clash, and
            // Dispose removes both folders and archives.
            var source = Directory.CreateDirectory(Path.Combine(_dir, Guid.NewGuid().ToString("N"))).FullName;
            File.WriteAllText(Path.Combine(source, "Welletec.Pilot.PilotPDF.exe"), content);
            // The archive is written beside the source folder, not inside it, so it does not zip
            // itself.
            var zip = source + ".zip";
            ZipFile.CreateFromDirectory(source, zip);
            return File.ReadAllBytes(zip);
        }

        private static int FreePort()
        {
            // Port 0 lets the OS pick a free port. The probe is stopped before returning so
            // HttpListener can bind that port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        /// <summary>
        /// Sets (or with null removes) the "UpdateServerUrl" appSettings entry for this run. Mono
        /// builds AppSettings afresh from its cached Configuration on each read and never reloads
        /// it, so the entry goes into that Configuration; .NET Framework keeps one read-only
        /// collection, which is unlocked.
        /// </summary>
        private static void SetUpdateServerUrl(string url)
        {
            const string key = "UpdateServerUrl";
            // Reads the private configSystem and its Configuration by reflection. When either is
            // absent, the code falls through to the .NET Framework path below.
            var system = typeof(ConfigurationManager).GetField("configSystem", BindingFlags.NonPublic | BindingFlags.Static)?.GetValue(null);
            if (system?.GetType().GetProperty("Configuration", BindingFlags.NonPublic | BindingFlags.Instance)?.GetValue(system) is Configuration configuration)
            {
                // The key is removed first because Add on a KeyValueConfigurationCollection with
                // an existing key joins the values instead of replacing them.
                configuration.AppSettings.Settings.Remove(key);
                if (url != null)
                    configuration.AppSettings.Settings.Add(key, url);
                return;
            }

            var settings = ConfigurationManager.AppSettings;
            // IsReadOnly is a protected property of NameObjectCollectionBase. Clearing it lets the
            // indexer and Remove work instead of throwing.
            typeof(NameObjectCollectionBase).GetProperty("IsReadOnly", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(settings, false);
            if (url != null)
                settings[key] = url;
            else
                settings.Remove(key);
        }

        /// <summary>
        /// Stands in for the app in GetUpdatePackage. Its update path and application path both
        /// point into _updateDir, and its platform matches the served folder.
        /// </summary>
        private sealed class UpdatableApp : IUpdatableApp
        {
            private readonly string _updatePath;

            public UpdatableApp(string updatePath)
            {
                _updatePath = updatePath;
            }

            /// <summary>
            /// The tag names 15.0.0, the same current version Manager passes to the update manager.
            /// </summary>
            public string GetTag() => "pilotpdf-15.0.0";

            public string GetPlatform() => Platform;

            public string GetProductName() => "Welletec.Pilot.PilotPDF";

            public string GetLocalUpdatePath() => _updatePath;

            public string GetApplicationPath() => Path.Combine(_updatePath, "Welletec.Pilot.PilotPDF.exe");
        }
    }
}
