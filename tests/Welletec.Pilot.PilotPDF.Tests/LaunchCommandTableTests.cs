/*
 * Tests LaunchCommandTable.TryRun, which skips the executable path in the first argument and looks
 * for a registered key followed by file paths.
 */
using System.Collections.Generic;
using Xunit;

namespace Welletec.Pilot.PilotPDF.Tests
{
    public class LaunchCommandTableTests
    {
        [Fact]
        public void RunsTheKeyWithTheFilesThatFollowIt()
        {
            IReadOnlyList<string> compared = null;
            var table = new LaunchCommandTable().Add("--compare", 2, 2, files => compared = files);

            // The key matches regardless of case, and the blank argument is dropped, so exactly
            // the two paths reach the action.
            Assert.True(table.TryRun(new[] { "app.exe", "--COMPARE", "a.pdf", " ", "b.pdf" }));
            Assert.Equal(new[] { "a.pdf", "b.pdf" }, compared);
        }

        [Fact]
        public void RefusesUnknownKeysAndArgumentsWithoutKey()
        {
            var table = new LaunchCommandTable().Add("--compare", 2, 2, files => Assert.Fail("must not run"));

            Assert.False(table.TryRun(new[] { "app.exe", "--other", "a.pdf", "b.pdf" }));
            // An unknown key, or a file with no key before it, returns false without calling the
            // action.
            Assert.False(table.TryRun(new[] { "app.exe", "a.pdf" }));
        }
    }
}
