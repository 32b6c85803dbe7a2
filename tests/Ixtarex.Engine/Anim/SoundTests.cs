using System;
using System.Linq;
using System.Runtime.InteropServices;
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

        [DllImport("__Internal")] static extern int SoundEmitter_GetPlayCount();
        [DllImport("__Internal")] static extern IntPtr SoundEmitter_GetPlayedLabel(int index);

        /// <summary>
        /// A sound component plays its sound's payload when it starts: at its object (pooled) in 3D,
        /// on a persistent emitter when its object is 2D. A 3D sound stopped while the listener
        /// stays near opens its event again and plays on.
        /// </summary>
        [Fact]
        public void ASoundComponentPlaysItsSoundAndReopensItWhileTheListenerStaysNear()
        {
            var world = new World(false, false, false) { PlayMode = PlayMode.Play };
            try
            {
                VoxManager.UpdateListener(Vector3.Zero, Vector3.Front, Vector3.Up);
                int first = SoundEmitter_GetPlayCount(), persistent = VoxManager.NumberOfPersistentEmitters;
                var sound = new SoundComponent { Sound = "Fire_Loop" };
                new GameObject("Fire", sound) { Parent = world.LevelComponents };
                var radio = new GameObject("Radio");
                radio.SetFlag(object3DFlag.SOUND_2D, true);
                radio.AddComponent(new SoundComponent { Sound = "Radio" });
                radio.Parent = world.LevelComponents;
                fixture.RunFrames(2);
                Assert.Equal(new[] { "Fire_Loop", "Radio" }, Played(first));
                Assert.Equal(persistent + 1, VoxManager.NumberOfPersistentEmitters);

                sound.SoundEmitter.Stop();
                fixture.RunFrames(1);
                Assert.Equal(new[] { "Fire_Loop", "Radio", "Fire_Loop" }, Played(first));
            }
            finally
            {
                fixture.App.Worlds.Remove(world);
                world.Dispose();
            }
        }

        /// <summary>
        /// A 3D sound stopped as the listener leaves and played again as it comes back keeps the
        /// new emitter when the old one is disposed after its fade-out.
        /// </summary>
        [Fact]
        public void ASoundPlayedAgainKeepsItsNewEmitterWhenTheOldOneIsDisposed()
        {
            var world = new World(false, false, false) { PlayMode = PlayMode.Play };
            try
            {
                VoxManager.UpdateListener(Vector3.Zero, Vector3.Front, Vector3.Up);
                var sound = new SoundComponent { Sound = "Fire_Loop", FadeOut = 1.0f };
                new GameObject("Fire", sound) { Parent = world.LevelComponents };
                fixture.RunFrames(2);
                SoundEmitter old = sound.SoundEmitter;
                VoxManager.UpdateListener(new Vector3(10, 0, 0), Vector3.Front, Vector3.Up);
                fixture.RunFrames(1);
                VoxManager.UpdateListener(Vector3.Zero, Vector3.Front, Vector3.Up);
                fixture.RunFrames(1);
                SoundEmitter played = sound.SoundEmitter;
                Assert.NotSame(old, played);

                old.Dispose();
                Assert.Same(played, sound.SoundEmitter);
            }
            finally
            {
                fixture.App.Worlds.Remove(world);
                world.Dispose();
            }
        }

        static string[] Played(int first)
        {
            return Enumerable.Range(first, SoundEmitter_GetPlayCount() - first).Select(i => Marshal.PtrToStringAnsi(SoundEmitter_GetPlayedLabel(i))).ToArray();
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
            emitter.StateChanged += (sender, e) => heard.Add(((SoundEmitter)sender).State);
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

        /// <summary>
        /// While a sound manager runs, an emitter made at a place plays at its own object there,
        /// kept under the manager's emitter root, and that object goes with the emitter.
        /// </summary>
        [Fact]
        public void AnEmitterPlaysAtItsOwnObjectUnderTheSoundManagersEmitterRoot()
        {
            var world = new World(false, false, false) { PlayMode = PlayMode.Play };
            var manager = new GameObject("Sound", new SoundManagerComponent()) { Parent = world.LevelComponents };
            fixture.RunFrames(1);
            var emitter = new SoundEmitter.EmitterCreationToken().Create(new Vector3(3, 0, 0));
            GameObject root = emitter.Root;
            try
            {
                Assert.Same(root, emitter.GameObject);
                Assert.Equal(GameApplication.SOUND_DEFAULT_ROOT_EMITTER_NAME, root.Parent.Name);
                Assert.Same(manager, root.Parent.Parent);
                Assert.Equal(3f, emitter.WorldPosition.X);
            }
            finally
            {
                emitter.Dispose();
                fixture.App.Worlds.Remove(world);
                world.Dispose();
            }
            Assert.True(root.Destroyed);
        }

        /// <summary>
        /// An animator's DISABLE_SOUND_COMPONENTS event, heard by the sound manager, switches the
        /// sound components under the animated object off; ENABLE_SOUND_COMPONENTS switches them on.
        /// </summary>
        [Fact]
        public void AnAnimatorEventSwitchesTheSoundComponentsUnderItOffAndOn()
        {
            var world = new World(false, false, false) { PlayMode = PlayMode.Play };
            new GameObject("Sound", new SoundManagerComponent()) { Parent = world.LevelComponents };
            var animator = new AnimatorComponent();
            var animated = new GameObject("Animated", animator) { Parent = world.LevelComponents };
            var speaker = new GameObject("Speaker", new SoundComponent { Sound = "Birds" }) { Parent = animated };
            try
            {
                fixture.RunFrames(1);
                animator.RaiseEvent("DISABLE_SOUND_COMPONENTS");
                fixture.RunFrames(1);
                Assert.True(speaker.HasFlag(object3DFlag.DISABLED));

                animator.RaiseEvent("ENABLE_SOUND_COMPONENTS");
                fixture.RunFrames(1);
                Assert.False(speaker.HasFlag(object3DFlag.DISABLED));
            }
            finally
            {
                fixture.App.Worlds.Remove(world);
                world.Dispose();
            }
        }
    }
}
