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

        /// <summary>
        /// A playing sound paused (a skill's loop while the skill is disabled, the music while a
        /// loading plays its own) holds, and resumed plays on; its listeners hear each change.
        /// </summary>
        [Fact]
        public void APausedSoundHoldsUntilItIsResumed()
        {
            var emitter = new SoundEmitter(fixture.World, new SoundEmitter.EmitterCreationToken(), "Loop_Knight", Vector3.Zero);
            var heard = new System.Collections.Generic.List<SoundEmitter.SoundEmitterStateType>();
            emitter.StateChanged += (sender, e) => heard.Add(e.State);
            try
            {
                emitter.Play();
                emitter.Pause();
                Assert.Equal(SoundEmitter.SoundEmitterStateType.Paused, emitter.State);
                emitter.Resume();
                Assert.Equal(SoundEmitter.SoundEmitterStateType.Playing, emitter.State);
                Assert.Equal(new[] { SoundEmitter.SoundEmitterStateType.Playing, SoundEmitter.SoundEmitterStateType.Paused, SoundEmitter.SoundEmitterStateType.Playing }, heard);
            }
            finally
            {
                emitter.Stop();
                emitter.Dispose();
            }
        }
    }
}
