/*
 * Plays sounds tied to Morpheme event names on a character. OnStart groups the entries set through
 * SFXByEvents by EventName into a dictionary. Each discrete event whose name is a key starts one
 * SoundEmitter per entry at the object's world position, unless Mute is set. Each entry holds at
 * most one live emitter: SoundEmitterDisposed clears it when the emitter is disposed.
 * StopSFXForEvent stops emitters by event name, and OnStop uses it for the two end events. Entries
 * assigned after OnStart take effect only once UpdateSFXByEventsDictionary runs again.
 */
using System.Linq;
using Ixtarex.Engine;
using Ixtarex.Util;

namespace Game
{
    using Ixtarex.Sequences;
    using System.Collections.Generic;

    [KeepInHeadlessMode(false)]
    [Component("Util/Character SFX")]
    internal abstract class CharacterSFXComponent : CharacterFXComponent, ICharacterSFXComponent
    {
        public class SFXByEvent
        {
            private string eventName;
            public string EventName
            {
                get { return eventName; }
                set { eventName = value; }
            }

            private string soundLabel;
            [SoundAttribute]
            public string SoundLabel
            {
                get { return soundLabel; }
                set { soundLabel = value; }
            }

            /// <summary>
            /// The entry's live emitter, or null once SoundEmitterDisposed has cleared it.
            /// </summary>
            public SoundEmitter emitter;
        }

        private List<SFXByEvent> sfxByEventList;
        /// <summary>
        /// The volume of the characters' footstep, spawn and looping sounds.
        /// </summary>
        public static float FootstepVolume = 1f;

        /// <summary>
        /// The volume of the characters' death sounds.
        /// </summary>
        public static float DeathVolume = 1f;

        /// <summary>
        /// While set, the character's events play no sound.
        /// </summary>
        public bool Mute { get; set; }

        public List<SFXByEvent> SFXByEvents
        {
            set { sfxByEventList = value; }
        }

        private Dictionary<string, List<SFXByEvent>> sfxByEvents;

        public override void OnStart()
        {
            // Cache already spawned SFXs if any.
            UpdateSFXByEventsDictionary();

            base.OnStart();
        }

        public override void OnStop()
        {
            StopSFXForEvent("Play_End");
            StopSFXForEvent("Play_Starter_End");
        }

        protected override void OnMorphemeDiscreteEvent(object sender, MorphemeEventArgs e)
        {
            string eventLabel = e.EventName;

            // Without the dictionary built in OnStart, or with no entry for the event, nothing
            // plays.
            if (Mute || sfxByEvents == null || !sfxByEvents.ContainsKey(eventLabel))
                return;

            // Morpheme raises only discrete triggers here (duration events are not raised), so each
            // one plays its sounds.
            {
                foreach (SFXByEvent sfxByEvent in sfxByEvents[eventLabel])
                {
                    // An entry still holding a live emitter does not stack a second sound: the old
                    // emitter is disposed and this event spawns nothing for that entry, so only a
                    // later event can start it again.
                    if (sfxByEvent.emitter != null && !sfxByEvent.emitter.IsDisposed)
                    {
                        Log.Warning("Trying to spawn a new VFXs too quickly! VFXs already spawned for event: " + eventLabel);

                        sfxByEvent.emitter.Dispose();

                        continue;
                    }

                    sfxByEvent.emitter = EmitSound(sfxByEvent.SoundLabel);
                    // Make sure the audio emitter gets killed when the sound is finished playing
                    sfxByEvent.emitter.DisposeOnStop = true;
                    // Subscribing lets SoundEmitterDisposed null this entry's field when the
                    // emitter is disposed, which the live-emitter check above depends on.
                    sfxByEvent.emitter.Disposed += SoundEmitterDisposed;
                }
            }
        }

        /// <summary>
        /// Plays the sound of that label at the character's position.
        /// </summary>
        private SoundEmitter EmitSound(string label)
        {
            var emitter = new SoundEmitter(World, new SoundEmitter.EmitterCreationToken(), label, GameObject.WorldPosition);
            emitter.Play();
            return emitter;
        }

        private void SoundEmitterDisposed(SoundEmitter obj)
        {
            // Only the first entry holding obj is cleared, then the search stops.
            foreach (List<SFXByEvent> sfxByEventList in sfxByEvents.Values)
            {
                foreach (SFXByEvent sfxByEvent in sfxByEventList)
                {
                    if (sfxByEvent.emitter == obj)
                    {
                        sfxByEvent.emitter = null;
                        return;
                    }
                }
            }
        }

        public void StopSFXForEvent(string eventName)
        {
            if (sfxByEvents == null || !sfxByEvents.ContainsKey(eventName))
                return;

            foreach (SFXByEvent sfxsByEvent in sfxByEvents[eventName])
            {
                if (sfxsByEvent.emitter != null)
                    sfxsByEvent.emitter.Stop();
            }
        }

        protected void UpdateSFXByEventsDictionary()
        {
            // A null entry list yields an empty dictionary. Example: entries with EventName
            // "Step", "Step" and "Land" give key "Step" with two entries, in list order, and key
            // "Land" with one.
            sfxByEvents = sfxByEventList?.GroupBy(x => x.EventName).ToDictionary(x => x.Key, x => x.ToList()) ?? new Dictionary<string, List<SFXByEvent>>();
        }
    }
}
