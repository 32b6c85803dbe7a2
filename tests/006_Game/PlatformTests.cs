using System;
using System.IO;
using Ixtarex.Engine;
using Ixtarex.Engine.Tests;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The game's own platform components, where the engine's run.
    /// </summary>
    [Collection(EngineCollection.Name)]
    public class PlatformTests
    {
        readonly EngineFixture fixture;

        public PlatformTests(EngineFixture fixture)
        {
            this.fixture = fixture;
            GameJoin.Game(fixture);
        }

        [Fact]
        public void TheGamesLocalStorageKeepsWhatIsSetForTheNextRun()
        {
            string file = Path.Combine(fixture.App.RootPath ?? string.Empty, new LocalStorageComponent().FileName);
            string kept = File.Exists(file) ? File.ReadAllText(file) : null;
            string key = "test-" + Guid.NewGuid().ToString("N");
            try
            {
                var storage = new GameLocalStorageComponent();
                GameObject holder = Online.Add(fixture, "Storage", storage);
                storage.Set(key, "kept");
                Assert.Equal("kept", (string)storage.Get(key));
                holder.Destroy();
                fixture.RunFrames(1);

                Assert.Equal("kept", (string)new GameLocalStorageComponent().Get(key));
            }
            finally
            {
                if (kept == null)
                    File.Delete(file);
                else
                    File.WriteAllText(file, kept);
            }
        }
    }
}
