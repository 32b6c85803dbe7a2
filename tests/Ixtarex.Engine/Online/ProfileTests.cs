/*
 * Checks what outlives a component. A main profile's alias is saved, and a second profile made
 * after the first is destroyed reads it back. A value set in local storage is read by a new
 * LocalStorageComponent after the first one's object is gone. The profile test knows a load has
 * ended from the ProfileLoaded routed event, which a handler on the world records.
 */
using System.Threading;
using Ixtarex.Util;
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
            // A profile counts as read once its load raised ProfileLoaded: its saving is enabled before the stored
            // values are set, and the load's end may run on another thread than the test's.
            var loaded = new System.Collections.Concurrent.ConcurrentDictionary<ProfileComponent, bool>();
            // The key is the profile that raised the event, so each test waits for its own
            // component and not for any other profile's load.
            RoutedEventHandler<ProfileComponent.ProfileEventArgs> onLoaded = (sender, e) => loaded[e.Profile] = true;
            // The handler is on the world, so it sees ProfileLoaded from any object of it. The
            // finally block removes it, so that later tests in the shared fixture do not keep
            // filling the dictionary.
            fixture.World.AddHandler(ProfileComponent.ProfileLoaded, onLoaded);
            try
            {
                var profile = new MainProfileComponent();
                var first = Online.Add(fixture, "Profile", profile);
                Online.Until(fixture, () => loaded.ContainsKey(profile));

                profile.Alias = "Hero";
                Online.Run(fixture, profile.SaveAsync(CancellationToken.None));
                // The first profile is destroyed only after its save has ended, and only then is
                // the second one made.
                first.Destroy();
                var reread = new MainProfileComponent();
                var second = Online.Add(fixture, "Profile again", reread);
                Online.Until(fixture, () => loaded.ContainsKey(reread));

                Assert.Equal("Hero", reread.Alias);
                second.Destroy();
            }
            finally
            {
                fixture.World.RemoveHandler(ProfileComponent.ProfileLoaded, onLoaded);
            }
        }

        [Fact]
        public void LocalStorageIsKeptAcrossARestart()
        {
            var storage = new LocalStorageComponent();
            var before = Online.Add(fixture, "Storage", storage);
            storage.Set("volume", 3);
            before.Destroy();
            // One frame lets the destruction finish before a new storage reads.
            fixture.RunFrames(1);

            // The new component is never added to an object, so its Get must read the stored
            // values without being started.
            var after = new LocalStorageComponent();

            Assert.Equal(3, (int)after.Get("volume"));
        }
    }
}
