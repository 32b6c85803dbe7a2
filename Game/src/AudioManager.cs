using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;

namespace Game
{
    /// <summary>
    /// Plays the game's announcer and voice lines by label in the application's world, and keeps
    /// what it played: which lines still play, and when each label last started.
    /// </summary>
    internal class AudioManager
    {
        private static AudioManager instance;

        /// <summary>
        /// The game's audio manager, made at its first use.
        /// </summary>
        public static AudioManager Instance
        {
            get { return instance ?? (instance = new AudioManager()); }
        }

        private readonly List<SoundEmitter> emitters = new List<SoundEmitter>();
        private readonly Dictionary<string, Time> lastPlayTimes = new Dictionary<string, Time>();

        private static World World
        {
            get { return GameApplication.Instance != null ? GameApplication.Instance.World : null; }
        }

        /// <summary>
        /// Plays a line at an object's place, else at the character's, else where the listener is.
        /// An empty label plays nothing.
        /// </summary>
        public void PlaySound(string label, CharacterComponent character = null, GameObject at = null)
        {
            World world = World;
            if (string.IsNullOrEmpty(label) || world == null)
                return;
            emitters.RemoveAll(emitter => emitter.IsDisposed || emitter.State == SoundEmitter.SoundEmitterStateType.Stopped);
            GameObject place = at ?? (character != null ? character.GameObject : null);
            Vector3 position = place != null ? place.WorldPosition : Vector3.Zero;
            Play(new SoundEmitter(world, new SoundEmitter.EmitterCreationToken(), label, position), label, world);
        }

        private void Play(SoundEmitter emitter, string label, World world)
        {
            emitter.Play();
            emitters.Add(emitter);
            lastPlayTimes[label] = world.TotalTime;
        }

        /// <summary>
        /// Whether a line of that label is still playing.
        /// </summary>
        public bool IsAnySoundPlaying(string label)
        {
            return emitters.Any(emitter => IsOf(emitter, label) && !emitter.IsDisposed && emitter.State != SoundEmitter.SoundEmitterStateType.Stopped && emitter.State != SoundEmitter.SoundEmitterStateType.Error);
        }

        /// <summary>
        /// Stops one playing line of that label, if any.
        /// </summary>
        public void StopOneOf(string label)
        {
            SoundEmitter playing = emitters.FirstOrDefault(emitter => IsOf(emitter, label) && !emitter.IsDisposed && emitter.State != SoundEmitter.SoundEmitterStateType.Stopped);
            if (playing != null)
            {
                playing.Stop();
                emitters.Remove(playing);
            }
        }

        /// <summary>
        /// The application's world time a line of that label last started at (zero: never).
        /// </summary>
        public Time GetLastPlayTime(string label)
        {
            Time time;
            return label != null && lastPlayTimes.TryGetValue(label, out time) ? time : Time.Zero;
        }

        private static bool IsOf(SoundEmitter emitter, string label)
        {
            return label != null && emitter.Label == label;
        }
    }
}
