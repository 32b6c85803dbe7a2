using Xunit;

namespace Ixtarex.Engine.Tests
{
    [Collection(EngineCollection.Name)]
    public class SoundTests
    {
        readonly EngineFixture fixture;

        public SoundTests(EngineFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public void APlaySoundBlockHoldsItsSequenceUntilTheSoundStops()
        {
            var sequence = new SequenceComponent { SequencePath = SequenceFiles.Path("Sound.seq") };
            var player = new GameObject("Player", sequence) { Parent = fixture.World.LevelComponents };
            fixture.RunFrames(3);
            Assert.NotEqual("Done", sequence.State);

            VoxManager.StopAllGroups();
            fixture.RunFrames(2);
            Assert.Equal("Done", sequence.State);
            player.Destroy();
        }
        [Fact]
        public void TheListenerIsTheWorldsWhileItLivesAndClearedWhenItsObjectIsDestroyed()
        {
            var listener = new SoundListenerComponent();
            var ears = new GameObject("Ears", listener) { Parent = fixture.World.LevelComponents };
            fixture.RunFrames(1);
            Assert.Same(listener, fixture.World.CurrentSoundListener);

            ears.Destroy();
            Assert.Null(fixture.World.CurrentSoundListener);
        }
    }
}
