/*
 * Lets the user interface drive music, loading music, sound snapshots and reverb, forwarding to
 * the game's sound manager and the world's audio component. MusicStack holds music labels with the
 * most recent last; PlayMusic, StopMusic and SetMusicState reorder it before asking the manager to
 * play. SnapshotStack records presets pushed through the bridge, and LoadingMusicLabel makes a
 * repeated loading-music request a no-op. Destroy stops looped music, pops recorded snapshots
 * newest first, removes the reverb override and unregisters the emitters in the three
 * dictionaries, which must all be set beforehand.
 */
using System.Collections.Generic;
using Ixtarex.Engine;

namespace UserInterface.Bridges.Sound
{
    public class SoundBridge: Bridge
    {
        /// <summary>
        /// Null when the root manager is missing or has no SoundBridge registered.
        /// </summary>
        public static SoundBridge Instance { get { return UserInterface.Managers.RootManager.Instance?.BridgesByType.GetValueOrDefault(typeof(SoundBridge)) as SoundBridge; } }

        private Game.GameManager.Sounds SoundManager
        {
            get { return Game.GameManager.Instance.SoundManager; }
        }
        private SoundManagerComponent SoundComponent
        {
            get { return GameApplication.Instance.World.Audio; }
        }

        private GameObject EmitterGameObject
        {
            get { return GameApplication.Instance.GameDefinition;}
        }

        public Dictionary<string, SoundEmitter> SoundEmitters { private get; set; }

        public Dictionary<string, SoundEmitter> LoopedEmitters { private get; set; }

        public Dictionary<string, SoundEmitter> VOEmitters { private get; set; }

        /// <summary>
        /// Music labels in play order, the last being the one to resume; set from outside before
        /// use.
        /// </summary>
        public List<string> MusicStack { private get; set; }
        public List<string> SnapshotStack { private get; set; }

        public string LoadingMusicLabel { get; private set; }
        private string currentMusicState;        
        private SoundEmitter currentEmitter;

        public override void Destroy()
        {
            //stop current music
            if (string.IsNullOrEmpty(currentMusicState) == false)
            {
                // Stops the looped emitter of every stacked label except the current music state;
                // each such label must be a LoopedEmitters key, or the indexer throws
                // KeyNotFoundException.
                foreach (var kv in MusicStack)
                {
                    var emitter = currentEmitter;
                    if (kv == currentMusicState)
                    {
                        continue;
                    }
                    emitter = LoopedEmitters[kv];
                    SoundComponent.StopLoopedEmitter(emitter.Handle);
                }
            }
            
            currentMusicState = null;
            
            //purge snapshot stack
            var soundMgr = Game.GameManager.Instance.SoundManager;
            
            // Pops newest first, the reverse of push order; going backward also keeps each
            // RemoveAt index valid.
            for (var i = SnapshotStack.Count - 1; i >= 0; --i)
            {
                soundMgr.PopSnapshot(SnapshotStack[i]);
                SnapshotStack.RemoveAt(i);
            }
            
            //reverb reset
            GameApplication.Instance.World.Audio.RemoveReverbOverride();    
            
            //unregister all sound emitters            
            foreach (var kv in SoundEmitters)
            {
                UnregisterEmitter(kv.Key);
            }
            // Clearing waits until the loop ends, since changing a dictionary during foreach
            // throws.
            SoundEmitters.Clear();

            //unregister all loop emitters
            foreach (var kv in LoopedEmitters)
            {
                UnregisterEmitter(kv.Key);
            }
            LoopedEmitters.Clear();
            MusicStack.Clear();
            
            
            //unregister all VO emitters            
            foreach (var kv in VOEmitters)
            {
                //vo sfx may already be destroyed
                SoundComponent.SoundItemDestroyed(SoundComponent.GetEmitterId(kv.Value));
            }
            VOEmitters.Clear();
            
        }

        /// <summary>
        /// Looks in SoundEmitters first, then LoopedEmitters; a label in neither throws
        /// KeyNotFoundException.
        /// </summary>
        private void UnregisterEmitter(string label)
        {
            var emitter = SoundEmitters.ContainsKey(label) ? SoundEmitters[label] : LoopedEmitters[label];
            SoundComponent.UnregisterEmitter(EmitterGameObject,emitter.Handle);
        }

        /// <summary>
        /// A repeated label is ignored. The label is only recorded; the manager stops all music,
        /// plays the stack and gets the LowBand snapshot.
        /// </summary>
        public void PlayLoadingMusic(string label)
        {
            if (LoadingMusicLabel == label)
            {
                return;
            }
            
            LoadingMusicLabel = label;
            SoundManager.StopAllMusics(false);
            SoundManager.PlayMusicStackOnVisibilityChange(true);
            // Pushed straight to the manager and not recorded in SnapshotStack, so Destroy does
            // not pop it; StopLoadingMusic does.
            SoundManager.PushSnapshot("LowBand");
        }        
        
        public void StopLoadingMusic()
        {
            // For MusicBreak everything is left as is: the snapshot stays pushed and the label
            // stays set.
            if (LoadingMusicLabel == "MusicBreak")
            {
                return;
            }
            
            SoundManager.PopSnapshot("LowBand");
            // An empty or null label skips stopping, but the snapshot is still popped and the
            // stack resumed.
            if (string.IsNullOrEmpty(LoadingMusicLabel) == false)
            {
                SoundManager.StopMusic(LoadingMusicLabel);
            }
            LoadingMusicLabel = null;
            SoundManager.PlayMusicStack();
        }
        
        public void PauseLoadingMusic()
        {
            if (LoadingMusicLabel != null)
            {
                SoundManager.PauseMusic(LoadingMusicLabel);
            }
        }
        
        public void ResumeLoadingMusic()
        {
            if (LoadingMusicLabel != null)
            {
                SoundManager.ResumeMusic(LoadingMusicLabel);
            }
        }
            
        /// <summary>
        /// Moves the label to the end of the stack, so it never appears twice: with stack A, B,
        /// playing A gives B, A.
        /// </summary>
        public void PlayMusic(string label)
        {
            //populate music stack
            var lst = MusicStack;
            var idx = lst.IndexOf(label);
            if (idx != -1)
            {
                lst.RemoveAt(idx);
            }
            
            lst.Add(label);
            
            //play music
            SoundManager.PlayMusicStack();
        }

        /// <summary>
        /// Removes the label wherever it sits and stops it, then with resumeLast plays the new last
        /// label: stack A, B, C after stopping C becomes A, B and B plays.
        /// </summary>
        public void StopMusic(string label, bool resumeLast = true)
        {
            //populate music stack
            var lst = MusicStack;
            var idx = lst.IndexOf(label);
            if (idx != -1)
            {
                lst.RemoveAt(idx);
            }
            
            //stop music
            SoundManager.StopMusic(label);

            if (resumeLast)
            {
                if (lst.Count > 0)
                {
                    SoundManager.PlayMusic(lst[lst.Count - 1]);
                }
            }
        }        

        /// <summary>
        /// An empty state clears the current state without stopping music, and a state equal to the
        /// current one returns at once. A null state also returns when no state is set, since null
        /// equals null.
        /// </summary>
        public void SetMusicState(string state)
        {
            if (state != "")
            {
                if (currentMusicState != state)
                {
                    currentMusicState = state;
                }
                else
                {
                    return;
                }
            }
            else
            {
                currentMusicState = null;
                return;
            }
            
            //populate music stack
            var lst = MusicStack;
            var idx = lst.IndexOf(currentMusicState);
            if (idx != -1)
            {
                lst.RemoveAt(idx);
            }

            // Stops every other stacked label newest first without resuming, each call removing it
            // from this same list, so the loop empties it; stack A, B with a new state S ends as
            // just S.
            for (var i = lst.Count - 1; i >= 0; --i)
            {
                var musicLabel = lst[i];
                StopMusic(musicLabel, false);
            }
            lst.Add(currentMusicState);
            
            //play music
            PlayMusic(currentMusicState);
            currentMusicState = state;
        }

        /// <summary>
        /// Uses the current music state, which is null when none is set.
        /// </summary>
        public void PauseMusic(float fade = -1)
        {
            SoundManager.PauseMusic(currentMusicState, fade);
        }

        public void ResumeMusic(float fade = -1)
        {
            SoundManager.ResumeMusic(currentMusicState, fade);
        }
        
        public void PlaySFX(string label)
        {
            SoundManager.PlaySFX(label);
        }

        public void StopVOSFX()
        {
            SoundManager.StopCurrentVO(false);
        }

        public void PushSnapshot(string preset)
        {
            SoundManager.PushSnapshot(preset);            
            // Recorded after the manager push so Destroy can pop it later.
            SnapshotStack.Add(preset);
        }

        public void PopSnapshot(string preset)
        {
            var snapshots = SnapshotStack;
            // Removes the earliest matching entry; the manager pop happens even when the preset
            // was never recorded.
            var i = snapshots.IndexOf(preset);
            if (i != -1)
            {
                snapshots.RemoveAt(i);
            }            
            SoundManager.PopSnapshot(preset);
        }
        
        public void OverrideReverb(string preset)
        {
            GameApplication.Instance.World.Audio.OverrideReverb(preset);
        }
        
        public void RemoveReverbOverride()
        {
            GameApplication.Instance.World.Audio.RemoveReverbOverride();
        }
    }
}
