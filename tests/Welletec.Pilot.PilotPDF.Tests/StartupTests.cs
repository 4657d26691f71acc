/*
 * Tests how the command line is handled at launch. The reader decides whether the arguments name a
 * document to open, the launch table runs keyed commands only when enough files follow the key,
 * and a command line survives being packed into a message and read back. The last test checks that
 * a version saved at launch shows up in the About view model.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Welletec.Pilot.Common.Utils;
using Welletec.Pilot.PilotPDF.AboutDialog;
using Welletec.Pilot.PilotPDF.Properties;
using Xunit;

namespace Welletec.Pilot.PilotPDF.Tests
{
    public class StartupTests
    {
        // MainViewModel.RunLaunchParameters: a launch key goes to the table, anything else to the reader.
        [Fact]
        public void BareDocumentArgumentIsOpened()
        {
            var reader = new InputParametersReader();

            // The first argument is the executable. The flag is picked up anywhere before the
            // document, and the extension check ignores case, so ".PDF" is accepted.
            Assert.True(reader.IsNeedOpenFile(new[] { "app.exe", "/virtualprinters", "doc.PDF" }));
            Assert.Equal("doc.PDF", reader.FilePath);
            Assert.True(reader.IsShowVirtualPrinters);
            Assert.True(reader.IsNeedOpenFile(new[] { "app.exe", "doc.oxps" }));
            Assert.True(reader.IsNeedOpenFile(new[] { "app.exe", "doc.sgn" }));
            // The flag is reset on each call, so the earlier "/virtualprinters" does not carry
            // over to this command line.
            Assert.False(reader.IsShowVirtualPrinters);
            Assert.False(reader.IsNeedOpenFile(new[] { "app.exe", "notes.txt" }));
            // With only one argument there is no document after the executable, so nothing is
            // opened.
            Assert.False(reader.IsNeedOpenFile(new[] { "doc.pdf" }));
        }

        [Fact]
        public void KeyWithTooFewFilesFallsBackToOpeningTheLastDocument()
        {
            var table = new LaunchCommandTable()
                .Add(MainViewModel.OPEN_KEY, 1, 1, files => Assert.Fail("must not run"))
                .Add(MainViewModel.COMPARE_KEY, 2, 2, files => Assert.Fail("must not run"));
            var reader = new InputParametersReader();

            var compareOne = new[] { "app.exe", "--compare", "a.pdf" };
            // "--compare" is registered with a minimum of two files, so one file is too few and
            // the table declines without running the action.
            Assert.False(table.TryRun(compareOne));
            // After the table declines, the reader still opens the last argument as an ordinary
            // document.
            Assert.True(reader.IsNeedOpenFile(compareOne));
            Assert.Equal("a.pdf", reader.FilePath);

            var openNothing = new[] { "app.exe", "--open" };
            Assert.False(table.TryRun(openNothing));
            // The key itself is not a document, so nothing is left to open.
            Assert.False(reader.IsNeedOpenFile(openNothing));
        }

        // App.SendToRunningInstance → SingleInstance → App.OnOpenRequestedByAnotherInstance.
        [Fact]
        public void SecondInstanceHandsItsCommandLineToTheFirst()
        {
            IReadOnlyList<string> compared = null;
            var table = new LaunchCommandTable().Add(MainViewModel.COMPARE_KEY, 2, 2, files => compared = files);

            var message = InputParametersReader.ToMessage(new[] { "app.exe", "--compare", "a.pdf", Path.Combine("my docs", "b.pdf") });
            Assert.True(table.TryRun(InputParametersReader.FromMessage(message)));
            // Reading the message back gives absolute paths resolved against the current
            // directory, and the space in "my docs" survives the round trip.
            Assert.Equal(new[] { Path.GetFullPath("a.pdf"), Path.GetFullPath(Path.Combine("my docs", "b.pdf")) }, compared);

            var reader = new InputParametersReader();
            Assert.True(reader.IsNeedOpenFile(InputParametersReader.FromMessage(InputParametersReader.ToMessage(new[] { "app.exe", "doc.xps" }))));
            Assert.Equal(Path.GetFullPath("doc.xps"), reader.FilePath);
            // A second launch without arguments only brings the first one to the front.
            Assert.False(reader.IsNeedOpenFile(InputParametersReader.FromMessage(InputParametersReader.ToMessage(new[] { "app.exe" }))));
        }

        // App.OnStartup saves "/version X" as the program's version; About shows it (as does the update check).
        [Fact]
        public void VersionGivenAtLaunchIsShownInAbout()
        {
            ClientVersionExtension.SaveFakeVersion(new Version("15.1.2"));
            try
            {
                var about = new AboutDialogViewModel("Welletec.Pilot.PilotPDF", Path.GetTempPath());

                Assert.Equal(string.Format(Resources.AboutProgramFormat, "Welletec.Pilot.PilotPDF"), about.Title);
                // The saved version has three parts but is shown with four, so 15.1.2 appears as
                // 15.1.2.0.
                Assert.Equal(string.Format(Resources.VersionStringFormat, "15.1.2.0"), about.Version);
                Assert.EndsWith(string.Format(Resources.OsTypeStringFormat, Environment.Is64BitOperatingSystem ? "64" : "32"), about.OsInfo);
            }
            finally
            {
                // Clearing the saved version keeps it from leaking into other tests.
                ClientVersionExtension.SaveFakeVersion(null);
            }
        }
    }
}
