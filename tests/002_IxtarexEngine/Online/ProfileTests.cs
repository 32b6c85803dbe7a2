using System.Threading;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Ixtarex.Engine.Tests
{
    [Collection(EngineCollection.Name)]
    public class ProfileTests
    {
        readonly EngineFixture fixture;

        public ProfileTests(EngineFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public void AProfileChangedAndSavedIsReadBackByTheNextOne()
        {
            var profile = new MainProfileComponent();
            var first = Online.Add(fixture, "Profile", profile);
            Online.Until(fixture, () => profile.EnableSave);

            profile.Alias = "Hero";
            Online.Run(fixture, profile.SaveAsync(CancellationToken.None));
            first.Destroy();
            var reread = new MainProfileComponent();
            var second = Online.Add(fixture, "Profile again", reread);
            Online.Until(fixture, () => reread.EnableSave);

            Assert.Equal("Hero", reread.Alias);
            second.Destroy();
        }

        [Fact]
        public void LocalStorageIsKeptAcrossARestart()
        {
            var storage = new LocalStorageComponent();
            var before = Online.Add(fixture, "Storage", storage);
            storage.Set("volume", 3);
            before.Destroy();
            fixture.RunFrames(1);

            var after = new LocalStorageComponent();

            Assert.Equal(3, (int)after.Get("volume"));
        }
    }
}
