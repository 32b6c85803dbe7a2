/*
 * Plays one sound through the sound service on a target object and keeps its emitter, so later
 * volume, stop and seek calls reach that same playback. Target and Volume only store values. The
 * Sound setter reads both when it starts playback, so setting them first makes the new emitter
 * start on that object at that volume. SetFastValue writes the same fields directly.
 */
using System.Collections.Generic;
using Ixtarex.Aspects.Injections;
using Ixtarex.Aspects;
using Ixtarex.Templates;
using Ixtarex.Util;

namespace Ixtarex.Engine
{
    [KeepInHeadlessMode(false)]
    public class AudioComponent : Component, IFastAccess
    {
        private SoundEmitter emitter;
        private string soundId;
        private float volume;
        private GameObject gameObject;

        [Sound, TemplateIgnore(true)]
        public string Sound 
        {
            set
            {
                var go = gameObject;
                // Assigning the id already playing does nothing. A null, empty or "NONE" value
                // returns before the old emitter is stopped, so the current sound keeps playing.
                if (soundId != value)
                {
                    if (string.IsNullOrEmpty(value) || value == "NONE")
                    {
                        return;
                    }

                    if (emitter != null)
                        Layout.Services.SoundService.Stop(emitter);

                    soundId = value;
                    emitter = Layout.Services.SoundService.Play(soundId, go);

                    if (emitter != null)
                    {
                        emitter.SetVolume(volume);
                    }
                }
            }
        }
        
        [TemplateIgnore(true)]
        public float Volume
        {
            set
            {
                volume = value;
                if (emitter != null)
                    emitter.SetVolume(volume);
            }
        }

        public GameObject Target
        {
            set
            {
                gameObject = value;
            }
        }
        
        public void Stop()
        {
            NetLog.Log();

            if (emitter != null)
            {
                emitter.Stop();
            }
        }

        public void PlayAt(float time)
        {
            if (emitter != null)
            {
                emitter.PlayAt(time);
            }
        }

        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            switch (token)
            {
                // Unknown tokens are ignored. These writes skip the setters, so a new volume is
                // not pushed to an emitter that is already playing.
                case 201463515:
                    gameObject = (GameObject)value;
                    break;

                case 201473032:
                    volume = (float)value;
                    break;
            }
        }
    }
}
