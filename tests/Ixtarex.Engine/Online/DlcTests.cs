/*
 * Serves one pack from the fake services and registers two pack groups: one whose pack is served
 * and one whose pack is not. Each group is then mounted through the program's pack manager. The
 * test checks that the server's file list was requested, that the served pack is on disk with its
 * content, and that the missing pack is reported once.
 */
using System.Collections.Generic;
using System.Text;
using Xunit;

namespace Ixtarex.Engine.Tests
{
    [Collection(EngineCollection.Name)]
    public class DlcTests
    {
        readonly EngineFixture fixture;

        public DlcTests(EngineFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public void APackOfTheServerIsDownloadedAndMountedByTheProgramsPackManagerAndAMissingOneReported()
        {
            fixture.Services.Packs["arena.pak"] = Encoding.UTF8.GetBytes("arena textures");
            var packs = fixture.App.PackManager;
            packs.UpdateGroups(new Dictionary<string, object>
            {
                { "arena", new List<object> { "arena.pak" } },
                { "missing", new List<object> { "nowhere.pak" } },
            });
            var failures = 0;
            // Counts the DownloadFailed events; only the missing group should raise one.
            packs.DownloadFailed += (sender, e) => failures++;

            var mounted = Online.Run(fixture, packs.AddGroupToSearchPathAsync("arena"));
            // The second group is mounted only after the first has ended, so any failure belongs
            // to nowhere.pak.
            var missing = Online.Run(fixture, packs.AddGroupToSearchPathAsync("missing"));

            Assert.Contains("GET /update/serverFileList.json", fixture.Services.Requests);
            Assert.True(mounted);
            Assert.True(FileSystemDLC.HasFile("arena.pak"));
            // The file is read by its bare name, so the mounted pack is expected under the
            // process's current directory.
            Assert.Equal("arena textures", System.IO.File.ReadAllText("arena.pak"));
            Assert.False(missing);
            Assert.False(FileSystemDLC.HasFile("nowhere.pak"));
            Assert.Equal(1, failures);
        }
    }
}
