/*
 * Tests save settings through the real SettingsSerializer into a temp folder and restore them into
 * a fresh ApplicationSettings. The constructor points XDG_CONFIG_HOME at that folder before
 * building the serializer, which the tests then use as SettingsSerializer.Current. Dispose
 * restores the old variable and deletes the folder. AppSettings counts saves and writes each one
 * through the serializer, so the dialog, recent-files and user-name code under test persist
 * through the same path.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Welletec.Pilot.Common;
using Welletec.Pilot.Common.Connection;
using Welletec.Pilot.PilotPDF.Dialogs.UserNameSelectionDialog;
using Welletec.Pilot.Themes;
using Welletec.Pilot.VisualElements.Tools;
using Xunit;

namespace Welletec.Pilot.PilotPDF.Tests
{
    // The user's application-data folder (Mono reads XDG_CONFIG_HOME) points at a temp folder.
    public class SettingsTests : IDisposable
    {
        private readonly string _configHome = Path.Combine(Path.GetTempPath(), "pilotpdf-settings-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Kept so Dispose can restore the process-wide variable for whatever runs next in the
        /// process.
        /// </summary>
        private readonly string _oldConfigHome = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");

        public SettingsTests()
        {
            Directory.CreateDirectory(_configHome);
            // Must be set before the serializer below is built, so its files land under
            // _configHome.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", _configHome);
            // As App's static constructor makes it.
            new SettingsSerializer(new SettingsStoreFactory(null), new VisualElementsKnownTypeProvider(), SpecialDirectoryProvider.ProductName);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", _oldConfigHome);
            Directory.Delete(_configHome, true);
        }

        [Fact]
        public void SettingsSavedInTheDialogAreRestoredAtTheNextStart()
        {
            var app = new AppSettings();
            var dialog = new SettingsDialogViewModel(app, null);
            dialog.SelectedCulture = new CultureInfo("en-US");
            dialog.SelectedTheme = ThemeNames.DarkTheme;
            dialog.UserName = "Иван";
            dialog.CheckForBetaUpdates = true;
            dialog.CheckForUpdatesOnStartUp = true;
            // OK copies the dialog values into app.Settings and saves them.
            dialog.OkCommand.Execute(null);
            // Changed after OK, so these values reach the file only through the save that
            // RecentFilesStore.Add triggers below.
            app.Settings.ProxyParams.IsRequired = true;
            app.Settings.ProxyParams.Address = "10.0.0.1";
            app.Settings.ProxyParams.Port = 3128;
            app.Settings.LicenseServers = "srv1;srv2";
            app.Settings.DetectLicenseServer = false;
            new RecentFilesStore(app).Add(@"C:\docs\a.pdf");

            var restored = new ApplicationSettings();
            // Reads back from disk into a new object, so every assert below checks the saved file,
            // not the objects in memory.
            SettingsSerializer.Current.Restore(restored);

            // A file must exist in the product-name folder under the temp config home.
            Assert.NotEmpty(Directory.GetFiles(Path.Combine(_configHome, SpecialDirectoryProvider.ProductName)));
            Assert.Equal("en-US", restored.Language);
            Assert.Equal(ThemeNames.DarkTheme, restored.Theme);
            Assert.Equal("Иван", restored.UserName);
            Assert.True(restored.CheckBetaChannel);
            Assert.True(restored.CheckUpdateonStartUp);
            // Compared as one array so a failure shows all three proxy values together.
            Assert.Equal(new object[] { true, "10.0.0.1", 3128 }, new object[] { restored.ProxyParams.IsRequired, restored.ProxyParams.Address, restored.ProxyParams.Port });
            Assert.Equal("srv1;srv2", restored.LicenseServers);
            Assert.False(restored.DetectLicenseServer);
            Assert.Equal(new[] { @"C:\docs\a.pdf" }, restored.RecentFiles);
        }

        [Fact]
        public void MissingSettingsFileGivesTheDefaults()
        {
            // DetectLicenseServer starts false, so the true asserted below proves that Restore
            // without a file sets the default rather than leaving the object unchanged.
            var settings = new ApplicationSettings { DetectLicenseServer = false };

            SettingsSerializer.Current.Restore(settings);

            Assert.True(settings.DetectLicenseServer);
            Assert.Null(settings.Language);
            Assert.Equal(ThemeNames.Standard, settings.Theme);
            Assert.Empty(new RecentFilesStore(new AppSettings()).Paths);
        }

        [Fact]
        public void RecentFilesKeepTheNewestTenFirstAndEachFileOnce()
        {
            var app = new AppSettings();
            var recent = new RecentFilesStore(app);
            var changes = 0;
            recent.Changed += (sender, args) => changes++;

            // Adding files 1 to 11 keeps the ten newest, 11 down to 2, newest first.
            for (var i = 1; i <= 11; i++)
                recent.Add($@"C:\docs\{i}.pdf");
            // Matches file 5 case-insensitively, moves it to the front and keeps this spelling.
            recent.Add(@"c:\DOCS\5.PDF");
            recent.Remove(@"C:\docs\2.pdf");
            // Removing file 2 leaves nine. Removing a file that is not in the list neither saves
            // nor raises Changed, so the count is 11 adds, 1 re-add and 1 remove, giving 13.
            recent.Remove(@"C:\docs\missing.pdf");

            var expected = new[] { @"c:\DOCS\5.PDF" }.Concat(new[] { 11, 10, 9, 8, 7, 6, 4, 3 }.Select(i => $@"C:\docs\{i}.pdf"));
            Assert.Equal(expected, recent.Paths);
            // The store also writes its list into the settings object that gets saved.
            Assert.Equal(expected, app.Settings.RecentFiles);
            Assert.Equal(13, app.Saves);
            Assert.Equal(13, changes);
        }

        [Fact]
        public void UserNameIsStoredAndAnEmptyOneRefused()
        {
            var app = new AppSettings();
            app.Settings.UserName = "Иван";
            var viewModel = new UserNameSelectionViewModel(app);
            Assert.Equal("Иван", viewModel.UserName);

            viewModel.UserName = "  ";
            // A name of only whitespace leaves OK disabled.
            Assert.False(viewModel.OkCommand.CanExecute(null));

            viewModel.UserName = "Пётр";
            viewModel.OkCommand.Execute(null);
            Assert.Equal("Пётр", app.Settings.UserName);
            // Only OK saves; setting UserName on the view model alone does not.
            Assert.Equal(1, app.Saves);
        }

        // Like App: the settings object and SaveSettings through SettingsSerializer.Current.
        private class AppSettings : IApplicationSettingsProvider
        {
            public int Saves;

            public ApplicationSettings Settings { get; } = new ApplicationSettings();

            public void SaveSettings()
            {
                Saves++;
                SettingsSerializer.Current.Save(Settings);
            }
        }
    }
}
