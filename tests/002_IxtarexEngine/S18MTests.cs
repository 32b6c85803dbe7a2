using System.Collections.Generic;
using Xunit;

namespace Ixtarex.Engine.Tests
{
    [Collection(EngineCollection.Name)]
    public class S18MTests
    {
        readonly EngineFixture fixture;

        public S18MTests(EngineFixture fixture)
        {
            this.fixture = fixture;
        }

        /// <summary>
        /// A playing sound paused (a skill's loop while the skill is disabled, the music while a
        /// loading plays its own) holds, and resumed plays on; its listeners hear each change.
        /// </summary>
        [Fact]
        public void APausedSoundHoldsUntilItIsResumed()
        {
            var emitter = new SoundEmitter(fixture.World, new SoundEmitter.EmitterCreationToken(), "Loop_Knight", Vector3.Zero);
            var heard = new List<SoundEmitter.SoundEmitterStateType>();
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
