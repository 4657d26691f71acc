/*
 * Checks an update server for a newer version, downloads its package and reports each outcome
 * through an IPilotPdfUpdateListener. CheckIfClientIsUpToDate fetches a per-platform XML version
 * list asynchronously and passes it to ReceiveRecentVersion. That method sets AvailableVersion and
 * CheckBetaChannel and raises an availability event. DownloadUpdate then fetches the package for
 * that version into a fixed temporary file, and the WebClient callbacks route through the
 * ReceiveDownload overloads, which either rename the file to a versioned name or delete it. The
 * version-check callback runs on a thread-pool thread, so listener events can arrive off the
 * caller's thread.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Cache;
using System.Text;
using System.Xml;
using Welletec.Pilot.Updater.Interface;
using Welletec.Pilot.VisualElements;

namespace Welletec.Pilot.PilotPDF
{
    public class PilotPdfUpdateManager : IPilotPdfUpdateManager, IPilotPdfUpdateManagerCallbacks
    {
        public const string UPDATE_SERVER_URL = "https://updates.example/";
        private const string VERSIONS_LIST_FILE = "pilot-pdf_check_update_versions_list.xml";

        /// <summary>
        /// The update server, ending in "/": the appSettings entry "UpdateServerUrl" when the config
        /// gives one, else UPDATE_SERVER_URL.
        /// </summary>
        private static string UpdateServerUrl => ConfigurationManager.AppSettings["UpdateServerUrl"] ?? UPDATE_SERVER_URL;

        /// <summary>
        /// The installed version that IsUpdateRequired compares every candidate against.
        /// </summary>
        private readonly Version _currentVersion;
        /// <summary>
        /// The folder that holds both the temporary and the versioned package;
        /// DownloadUpdate(Version) empties it before each download.
        /// </summary>
        private readonly string _localUpdatePath;
        private readonly IPilotPdfUpdateListener _updateListener;

        /// <summary>
        /// Not readonly, so InjectFileSystem can replace it. It covers path building, existence
        /// checks, deletes and the rename, but not the folder clearing in DownloadUpdate(Version),
        /// which uses Directory and File directly.
        /// </summary>
        private IFileSystem _fileSystem;
        private readonly IApplicationSettingsProvider _settingsProvider;

        /// <summary>
        /// Set by ReceiveRecentVersion; GetUpdatePackagePath builds the final package file name
        /// from it.
        /// </summary>
        public Version AvailableVersion { get; private set; }

        /// <summary>
        /// Starts from the saved setting but is cleared by ReceiveRecentVersion when the beta list
        /// is unusable or not newer. GetUpdatePackageUri uses it to choose beta/ or releases/, so
        /// the check has to run before DownloadUpdate for the folder to match AvailableVersion.
        /// </summary>
        public bool CheckBetaChannel { get; set; }

        public PilotPdfUpdateManager(IPilotPdfUpdateListener updateListener, IApplicationSettingsProvider provider,
            Version currentVersion, string localUpdatePath)
        {
            this.CheckBetaChannel = provider.Settings.CheckBetaChannel;
            this._updateListener = updateListener;

            this._settingsProvider = provider;
            this._currentVersion = currentVersion;
            this._localUpdatePath = localUpdatePath;

            this._fileSystem = new FileSystemImpl();
        }

        public void InjectFileSystem(IFileSystem fileSystem)
        {
            this._fileSystem = fileSystem;
        }

        /// <summary>
        /// Only starts the version check; the package download begins separately with
        /// DownloadUpdate.
        /// </summary>
        public void StartDownloadUpdate()
        {
            this.CheckIfClientIsUpToDate();
        }

        private Uri GetVersionUri()
        {
            // Example in a 64-bit process: UpdateServerUrl followed by
            // "x64/pilot-pdf_check_update_versions_list.xml".
            return new Uri($"{UpdateServerUrl}{GetCurrentPlatformName()}/{VERSIONS_LIST_FILE}");
        }

        private static string GetCurrentPlatformName()
        {
            // The same platform as App.GetPlatform: the bitness of the running process.
            var platformName = Environment.Is64BitProcess ? "x64" : "x86";
            return platformName.ToLower();
        }

        public void CheckIfClientIsUpToDate()
        {
            try
            {
                // ServicePointManager settings are process-wide, so this protocol list also
                // applies to later requests elsewhere in the process.
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
                var webRequest = (HttpWebRequest) WebRequest.Create(this.GetVersionUri());
                // NoCacheNoStore makes every check fetch a fresh list instead of a cached copy.
                webRequest.CachePolicy = new RequestCachePolicy(RequestCacheLevel.NoCacheNoStore);
                webRequest.ContentType = "application/atom+xml";
                if (this._settingsProvider.Settings.ProxyParams.IsRequired)
                {
                    webRequest.Proxy = UpdateServerSettingsDialogViewModel.GetProxy(this._settingsProvider.Settings.ProxyParams);
                }

                // The callback runs after this method has returned, so its exceptions cannot reach
                // the outer catch; that is why it has its own try.
                webRequest.BeginGetResponse(result =>
                {
                    try
                    {
                        var response = (HttpWebResponse) webRequest.EndGetResponse(result);
                        if (response.StatusCode == HttpStatusCode.OK)
                        {
                            using (var sr = new StreamReader(response.GetResponseStream()))
                            {
                                this.ReceiveRecentVersion(sr.ReadToEnd());
                            }
                        }
                        else
                        {
                            // A response that did not throw but is not OK is reported as an update
                            // error carrying the status name.
                            this.ReceiveRecentVersion(new PilotPdfUpdateException(response.StatusCode.ToString()));
                        }
                    }
                    catch (WebException webException) when ((webException.Response as HttpWebResponse)?.StatusCode == HttpStatusCode.NotFound)
                    {
                        // A 404 for the version list is reported as up to date rather than as an
                        // error.
                        this._updateListener.PilotPdfIsUpToDate();
                    }
                    catch (Exception exception)
                    {
                        this.ReceiveRecentVersion(exception);
                    }
                }, null);
            }
            catch (Exception exception)
            {
                // Failures while building or sending the request, such as a bad proxy or URI, are
                // reported the same way as failures inside the callback.
                this.ReceiveRecentVersion(exception);
            }
        }

        public void ReceiveDownload()
        {
            try
            {
                // Success path: the temporary file is moved to the versioned name, replacing any
                // file already there, before DownloadFinished is raised.
                var file = GetUpdatePackagePath(AvailableVersion);
                var tempFile = GetTempUpdatePackagePath();

                if (this._fileSystem.IsFileExists(file))
                    this._fileSystem.DeleteFile(file);
                this._fileSystem.RenameFile(tempFile, file);

                this._updateListener.DownloadFinished();
            }
            catch (Exception ex)
            {
                // A failed delete or rename is reported as a download error whose message is the
                // resource prefix followed by the original message.
                this._updateListener.DownloadError(new Updater.Interface.PilotUpdaterException(Properties.Resources.DownloadPilotUpdaterError + ex.Message));
            }
        }

        public void ReceiveDownload(int percentage)
        {
            this._updateListener.DownloadInProgress(percentage);
        }

        /// <summary>
        /// Failure path: the partial temporary file is deleted before the error is reported, so the
        /// next download starts without it.
        /// </summary>
        public void ReceiveDownload(Exception e)
        {
            var file = GetTempUpdatePackagePath();

            if (this._fileSystem.IsFileExists(file))
                this._fileSystem.DeleteFile(file);

            this._updateListener.DownloadError(e);
        }

        public void DownloadUpdate(Version version)
        {
            // Every file in the update folder is deleted first, including earlier versioned
            // packages.
            foreach (var file in Directory.GetFiles(this._localUpdatePath))
                File.Delete(file);

            DownloadUpdate(GetUpdatePackageUri(version, this.CheckBetaChannel), GetTempUpdatePackagePath());
            // Raised once the asynchronous download has been started; progress and completion
            // arrive later through the WebClient events.
            this._updateListener.DownloadStarted();
        }

        public void DownloadUpdate(Uri uri, string pathToSave)
        {
            try
            {
                var webClient = new WebClient();
                if (this._settingsProvider.Settings.ProxyParams.IsRequired)
                {
                    webClient.Proxy = UpdateServerSettingsDialogViewModel.GetProxy(this._settingsProvider.Settings.ProxyParams);
                }

                webClient.DownloadFileCompleted += (sender, args) =>
                {
                    // An error takes precedence over cancellation, and only a download with
                    // neither counts as finished.
                    if (args.Error != null)
                        ReceiveDownload(args.Error);
                    else if (args.Cancelled)
                        ReceiveDownload(new PilotPdfUpdateException(Properties.Resources.LoadCanceled));
                    else
                        ReceiveDownload();
                };
                webClient.DownloadProgressChanged += (sender, args) => ReceiveDownload(args.ProgressPercentage);
                // Returns at once, while the file is written to pathToSave and the handlers above
                // report progress and completion.
                webClient.DownloadFileAsync(uri, pathToSave);
            }
            catch (Exception ex)
            {
                ReceiveDownload(ex);
            }
        }

        /// <summary>
        /// Reads the "releases" or "beta" child of the root into version-to-date pairs, taken from
        /// each entry's id and date attributes.
        /// </summary>
        public Dictionary<Version, DateTime> GetVersionsDictionary(XmlElement root, bool getRelease)
        {
            try
            {
                XmlNode channelNode = null;
                var channel = getRelease ? "releases" : "beta";
                var versionsList = new Dictionary<Version, DateTime>();

                foreach (XmlNode node in root.ChildNodes)
                {
                    // If several children share the channel name, the last one wins.
                    if (node.Name.Equals(channel))
                        channelNode = node;
                }

                // A missing channel leaves channelNode null, and a non-element child fails the
                // cast. Both end in the ArgumentException below, as do a duplicate id in Add and
                // an id or date that cannot be parsed.
                foreach (XmlElement child in channelNode.ChildNodes)
                {
                    // Convert.ToDateTime uses the current culture; the dates are collected, but
                    // SelectAvailableVersion looks only at the keys.
                    versionsList.Add(Version.Parse(child.Attributes.GetNamedItem("id").Value),
                        Convert.ToDateTime(child.Attributes.GetNamedItem("date").Value));
                }

                return versionsList;
            }
            catch (Exception e)
            {
                // Only the message is carried over; the original exception is not attached as the
                // inner exception.
                throw new ArgumentException(e.Message);
            }
        }

        public Version SelectAvailableVersion(Dictionary<Version, DateTime> versions)
        {
            // The highest version wins: {1.2, 1.9, 1.10} gives 1.10, because Version compares each
            // component numerically. An empty dictionary yields the default pair, whose Key is
            // null.
            var selectedVersion = versions.OrderByDescending(version => version.Key).FirstOrDefault();

            return selectedVersion.Key;
        }

        public void ReceiveRecentVersion(string xmlString)
        {
            try
            {
                var versionsDocument = new XmlDocument();
                // With no resolver, loading the document does not fetch external DTDs or entities.
                versionsDocument.XmlResolver = null;
                versionsDocument.LoadXml(xmlString);
                var root = versionsDocument.DocumentElement;
                var vList = GetVersionsDictionary(root, true);
                // A null here, from an empty release list, makes IsUpdateRequired throw further
                // down, and the outer catch reports that as an update error.
                var relVer = SelectAvailableVersion(vList);

                if (this.CheckBetaChannel)
                {
                    try
                    {
                        var vListBeta = GetVersionsDictionary(root, false);
                        var betaVer = SelectAvailableVersion(vListBeta);
                        // Beta is offered only when it is newer than both the newest release and
                        // the installed version. For example, installed 2.0, release 2.0 and beta
                        // 2.1 give NewBetaAvailable, while a beta of 1.9 clears the flag and falls
                        // through to the release check.
                        if (betaVer.CompareTo(relVer) > 0 && IsUpdateRequired(betaVer))
                        {
                            AvailableVersion = betaVer;
                            this._updateListener.NewBetaAvailable();
                            return;
                        }
                        else
                        {
                            // Clearing the flag makes a later DownloadUpdate fetch from releases/
                            // instead of beta/.
                            this.CheckBetaChannel = false;
                        }
                    }
                    catch
                    {
                        // No usable beta list: the release is offered from the release path.
                        this.CheckBetaChannel = false;
                    }
                }

                // AvailableVersion is set to the newest release even when it is not newer than the
                // installed version.
                AvailableVersion = relVer;
                if (IsUpdateRequired(relVer))
                {
                    this._updateListener.NewReleaseAvailable();
                }
                else
                {
                    this._updateListener.PilotPdfIsUpToDate();
                }
            }
            catch (Exception exception)
            {
                // Any failure here, including the ArgumentException from GetVersionsDictionary,
                // becomes a PilotPdfUpdateError notification.
                this.ReceiveRecentVersion(exception);
            }
        }

        /// <summary>
        /// True only for a strictly newer candidate. Installed 1.2.0 against 1.3 gives true and
        /// against 1.2.0 gives false; installed 1.2 against 1.2.0 gives true, because an unset
        /// component compares lower than 0.
        /// </summary>
        public bool IsUpdateRequired(Version version)
        {
            if (version == null)
            {
                throw new InvalidOperationException(Properties.Resources.PilotUpdaterNullProvidedToExtractVersion);
            }

            // compare returns -1 if first argument is less than the second one
            return this._currentVersion.CompareTo(version) < 0;
        }

        public void ReceiveRecentVersion(Exception e)
        {
            this._updateListener.PilotPdfUpdateError(e);
        }

        /// <summary>
        /// Example for version 1.4.0 on the release channel in a 64-bit process: UpdateServerUrl +
        /// "x64/releases/" + App.Name + "1.4.0.zip", with App.Name and the version joined without a
        /// separator.
        /// </summary>
        public static Uri GetUpdatePackageUri(Version version, bool isBetaChannel)
        {
            if (version == null)
            {
                throw new InvalidOperationException(Properties.Resources.PilotUpdaterNullProvidedToPackageUri);
            }

            var uriStringBuilder = new StringBuilder(UpdateServerUrl).Append(GetCurrentPlatformName()).Append("/");
            var repoName = GetRepoName(isBetaChannel);
            uriStringBuilder.Append(repoName).Append(App.Name).Append(version).Append(".zip");

            return new Uri(uriStringBuilder.ToString());
        }

        /// <summary>
        /// The folder a downloaded package is unzipped into, named like the package.
        /// </summary>
        public static string GetNameUpdateFolder()
        {
            return App.Name;
        }

        public static string GetRepoName(bool isBeta)
        {
            if (isBeta)
                return "beta/";
            return "releases/";
        }

        /// <summary>
        /// Builds App.Name + AvailableVersion + ".zip" inside the update folder, for example
        /// App.Name followed by "1.4.0.zip".
        /// </summary>
        public string GetUpdatePackagePath(Version v)
        {
            return this._fileSystem.CombinePath(this._localUpdatePath, App.Name + this.AvailableVersion + ".zip");
        }

        public string GetTempUpdatePackagePath()
        {
            // A fixed name, so only one download at a time can use the temporary file; both the
            // success and the failure paths look for it here.
            return this._fileSystem.CombinePath(this._localUpdatePath, "Pilot-PDF.zip");
        }
    }
}
