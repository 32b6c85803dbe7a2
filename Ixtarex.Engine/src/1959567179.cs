/*
 * Provides audio and visibility components for the engine's game objects, each of which takes its
 * configured values through IFastAccess.SetFastValue, where a (level, token) pair picks a property
 * setter. The sound manager sets VoxManager up when created: the emitter root object, the
 * template, the prepool count, the creation delegates and the packs. It then keeps the chosen
 * reverb preset in the application's data store and switches sound components on or off when
 * animators raise named events. A sound component plays its label through an emitter of its own,
 * persistent for 2D sounds or placed in the world for 3D sounds. A 3D sound is started or stopped
 * as the listener crosses a squared radius, and the Disposed event clears the component's
 * reference to its emitter. The listener component reports its object's pose to VoxManager every
 * frame, and the visibility floor derives a horizontal profile range from the mesh on its parent
 * object.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Ixtarex.Engine;
using Ixtarex.Logs;
using Ixtarex.Util;
using Ixtarex.Aspects;
using Ixtarex.Collections;
using Ixtarex.Sequences;
using Ixtarex.Templates;
using Ixtarex;
using Application = Ixtarex.Engine.GameApplication;
using SoundManager = Ixtarex.Engine.VoxManager;
using Box3 = Ixtarex.Engine.AxisBox3;

namespace Ixtarex.Engine
{
    /// <summary>
    /// Holds the label of a music sound, written through Music or through the fast-value path; its
    /// start, stop and state-change handlers do nothing.
    /// </summary>
    [KeepInHeadlessMode(false)]
    [Component("Audio/Music",false)]
    public class MusicComponent : Component,IFastAccess
    {
        public MusicComponent()
        {
        }
    
        string music;
        SoundEmitter musicEmitter;
        
        [Sound]
        public  string  Music {  set { music = value; } }
        
        public override void OnStart()
        {
        }
        
        void MusicEmitter_StateChanged(object sender, SoundEmitter.SoundEmitterStateChangeEventArgs e)
        {
        }
        
        public override void OnStop()
        {
        }
        /// <summary>
        /// Level 1 with token 51 sets Music; the cast throws InvalidCastException for a non-string
        /// value, and all other levels and tokens are ignored.
        /// </summary>
        void IFastAccess.SetFastValue(int token,int level,object value)
        {
            switch(level)
            {
                        case 1:
                            switch(token)
                            {
                                case 51: 
                                    Music=(string)value;
                                                       
                                    break;
                                }
                                break;
                }
        }
    
    }
    /// <summary>
    /// Makes its object the world's sound listener while active and sends that object's world pose
    /// to VoxManager on every update.
    /// </summary>
    [Component("Audio/Sound Listener",false)]
    [KeepInHeadlessMode(false)]
    public class SoundListenerComponent : Component,IFastAccess
    {
        public SoundListenerComponent()
        {
        }
    
        public override void OnActivate()
        {
            // Each activation replaces whatever listener World held before, so with several
            // listeners the one activated last is current.
            World.CurrentSoundListener = this;
        }
        
        public override void OnDeactivate()
        {
            // Sets the world listener to null whether or not this component is still the current
            // one.
            World.CurrentSoundListener = null;
        }
        
        /// <summary>
        /// Mutes or unmutes every sound, on behalf of the listener.
        /// </summary>
        public void MuteSound(bool mute)
        {
            // Both branches pass the class name as the requester, so mute and unmute calls from
            // this component carry the same identity.
            if (mute)
                VoxManager.MuteAllSounds(nameof(SoundListenerComponent));
            else
                VoxManager.UnmuteAllSounds(nameof(SoundListenerComponent));
        }
        
        public override void OnUpdate()
        {
            // Runs every frame so the listener follows the object as it moves and turns.
            ForceUpdate();
        }
        
        protected virtual void ForceUpdate()
        {
            // Front and Up are rotated by the object's world rotation to give the facing and up
            // directions; under the identity rotation they pass through unchanged.
            var rotation = GameObject.WorldRotation;
            VoxManager.UpdateListener(GameObject.WorldPosition, rotation * Vector3.Front, rotation * Vector3.Up);
        }
        /// <summary>
        /// No level is handled, so every fast value sent to this component is ignored.
        /// </summary>
        void IFastAccess.SetFastValue(int token,int level,object value)
        {
            switch(level)
            {
            }
        }
    
    }
    /// <summary>
    /// Configures VoxManager from its properties when created, loads each pack bank once across all
    /// managers, applies reverb presets and overrides, and pauses sound components on animator
    /// events.
    /// </summary>
    [Component("Audio/Sound Manager",true)]
    [global::Ixtarex.Sequences.Scriptable]
    public class SoundManagerComponent : Component,IFastAccess
    {
        public SoundManagerComponent()
        {
        }
    
        static SoundManagerComponent()
        {
            // The list of loaded pack names is static, so every manager shares it and a pack
            // loaded by one manager is skipped by the next.
            loadedPacks = new List<string>();
        }
        
        string soundEmitterTemplate;
        int numberOfSoundEmitterInstanceToPrePool;
        static List<string> loadedPacks;
        
        /// <summary>
        /// Preset last asked for through SetReverbPreset or read from application data;
        /// RemoveReverbOverride applies it again.
        /// </summary>
        string currentReverb;
        /// <summary>
        /// True while OverrideReverb's preset is in force; during that time SetReverbPreset only
        /// records its preset.
        /// </summary>
        bool isReverbOverridden;
        
        /// <summary>
        /// Pack names set through Packs; while null, LoadPacks does nothing.
        /// </summary>
        List<string>  packs;
        /// <summary>
        /// Passed to VoxManager.SetMasterGroup in OnStart, null included.
        /// </summary>
        string masterGroupName;
        
        public  string  SoundEmitterTemplate {  set { soundEmitterTemplate = value; } }
        public  int  NumberOfSoundEmitterInstanceToPrePool {  set { numberOfSoundEmitterInstanceToPrePool = value; } }
        
        protected override void OnCreate()
        {
            // In headless mode nothing is wired here, and OnDestroy returns early in the same way,
            // so the two stay paired.
            if (currentConfiguration.HeadlessMode)
            {
                return;
            }
            
            if (Application.Instance.Data.ContainsKey(SoundManager.SOUND_LAST_REVERB_PRESET_KEY))
            {
                // The as-cast leaves currentReverb null when the stored value is not a string.
                currentReverb = Application.Instance.Data[SoundManager.SOUND_LAST_REVERB_PRESET_KEY] as string;
            }
            
            // Removing before adding keeps the handler subscribed once even if OnCreate runs again
            // on this instance.
            AnimatorComponent.GlobalEventHandler -= AnimatorComponent_GlobalEventHandler;
            AnimatorComponent.GlobalEventHandler += AnimatorComponent_GlobalEventHandler;
            
            // Same remove-then-add pattern, so reverb writes made elsewhere reach currentReverb
            // exactly once.
            Application.Instance.DataChanged -= Instance_DataChanged;
            Application.Instance.DataChanged += Instance_DataChanged;
            
            // Reading SoundEmittersObject finds or creates the pooled emitter root, so it exists
            // before any emitter is made.
            VoxManager.SoundEmitterObject = SoundEmittersObject;
            
            if(!string.IsNullOrEmpty(soundEmitterTemplate))
            {
                // An empty or null template name leaves VoxManager's current template as it is.
                VoxManager.SetSoundEmitterTemplate(soundEmitterTemplate);
            }
            
            VoxManager.NumberOfEmitterInstanceToPrePool = numberOfSoundEmitterInstanceToPrePool;
            
            // VoxManager calls these around emitter creation; the post delegate reparents each new
            // emitter under the root of its kind.
            VoxManager.PreInitializeDelegate = PreInitializeEmitter;
            VoxManager.PostInitializeDelegate = PostInitializeEmitter;
            
            // Packs must be set before creation for their banks to load at this point.
            LoadPacks();
        }
        
        protected override void OnDestroy()
        {
            if (currentConfiguration.HeadlessMode)
            {
                return;
            }
            
            // VoxManager.Init runs on destroy as well as on start, before the emitter root and the
            // delegates are cleared.
            VoxManager.Init();
            
            VoxManager.SoundEmitterObject = null;
            
            VoxManager.PreInitializeDelegate = null;
            VoxManager.PostInitializeDelegate = null;
            
            // Unsubscribing here balances the subscriptions made in OnCreate, so a destroyed
            // manager no longer receives animator or data events.
            AnimatorComponent.GlobalEventHandler -= AnimatorComponent_GlobalEventHandler;
            
            Application.Instance.DataChanged -= Instance_DataChanged;
        }
    
        /// <summary>
        /// Load the bank of each pack that is not loaded yet.
        /// </summary>
        public void LoadPacks()
        {
            // A null packs list means there is nothing to load.
            if (packs != null)
            {
                int count = packs.Count;
                
                for (int i = 0; i < count; ++i)
                {
                    string packName = packs[i];
                    // Contains scans the list, and a name that appears twice in packs is loaded
                    // only once.
                    if (loadedPacks.Contains(packName))
                    {
                        continue;
                    }
                    // The name is recorded before LoadPack runs, so if LoadPack throws, the pack
                    // still counts as loaded and is not tried again.
                    loadedPacks.Add(packName);
                    
                    VoxManager.LoadPack(packName);
                }
            }
        }
        
        /// <summary>
        /// Obsolted
        /// </summary>
        /// <param name="gameObject"></param>
        /// <param name="label"></param>
        [Obsolete] public void PlaySound(GameObject gameObject, string label)
        {
            // Forwards to the label-first overload with the arguments swapped.
            PlaySound(label, gameObject);
        }
        
        /// <summary>
        /// Play a sound at a given gameObject
        /// </summary>
        /// <param name="label"></param>
        /// <param name="gameObject"></param>
        public void PlaySound(string label, GameObject gameObject)
        {
            // Reads the object's world position at call time, so gameObject must not be null.
            VoxManager.PlaySound(label, gameObject.WorldPosition);
        }
        
        /// <summary>
        /// Obselet
        /// </summary>
        /// <param name="gameObject"></param>
        /// <param name="label"></param>
        /// <param name="position"></param>
        [Obsolete] public void PlaySound(GameObject gameObject, string label, Vector3 position)
        {
            // Only the position reaches the label-and-position overload.
            PlaySound(label, position);
        }
        
        /// <summary>
        /// Play a sound at a position
        /// </summary>
        /// <param name="label"></param>
        /// <param name="position"></param>
        public void PlaySound(string label, Vector3 position)
        {
            VoxManager.PlaySound(label, position);
        }
        
        /// <summary>
        /// Play a sound
        /// </summary>
        /// <param name="label"></param>
        public void PlaySound(string label)
        {
            // Plays the label with no position given.
            VoxManager.PlaySound(label);
        }
        
        /// <summary>
        /// Hook for subclasses that VoxManager calls before an emitter is initialized; it does
        /// nothing here.
        /// </summary>
        protected virtual void PreInitializeEmitter(SoundEmitter emitter, Vector3 position, SoundEmitter.EmitterCreationToken creationToken)
        {
            
        }
        
        protected virtual void PostInitializeEmitter(SoundEmitter emitter, SoundEmitter.EmitterCreationToken creationToken)
        {
            // The emitter plays at its own root object, which goes under the root of its kind.
            emitter.GameObject = emitter.Root;
            
            // Emitters of any other type keep whatever parent they already had.
            switch (creationToken.emitterType)
            {
                case SoundEmitter.EmitterType.EmitterTypePersistent:
                    // Reading PersistentSoundEmitterObject also resets that root's local
                    // transform.
                    emitter.Root.Parent = PersistentSoundEmitterObject;
                    break;
                case SoundEmitter.EmitterType.EmitterTypePooled:
                    emitter.Root.Parent = SoundEmittersObject;
                    break;
            }
        }
        
        /// <summary>
        /// Returns the shared persistent-emitter root after marking it to ignore transform updates
        /// from its parent and resetting it to origin, identity rotation and unit scale; a null
        /// root is returned as is and is not created.
        /// </summary>
        public GameObject PersistentSoundEmitterObject
        {
            get
            {
                GameObject persistentSoundEmitterObject = SoundEmitter.PersistentSoundEmitterObject;
                if (persistentSoundEmitterObject != null)
                {
                    persistentSoundEmitterObject.SetFlag(object3DFlag.IGNORE_TRANSFORM_UPDATE_FROM_PARENT, true);
                    
                    persistentSoundEmitterObject.LocalPosition = new Vector3();
                    persistentSoundEmitterObject.LocalRotation = Quaternion.Identity;
                    persistentSoundEmitterObject.LocalScale = new Vector3(1.0f, 1.0f, 1.0f);
                }
                return persistentSoundEmitterObject;
            }
        }
        
        public GameObject SoundEmittersObject
        {
            get
            {
                // The pooled root is looked up by name on every get, so each access repeats the
                // search and the transform reset.
                GameObject soundEmittersObject = GameObject.FindByName(Application.SOUND_DEFAULT_ROOT_EMITTER_NAME);
                if (soundEmittersObject != null)
                {
                    soundEmittersObject.SetFlag(object3DFlag.IGNORE_TRANSFORM_UPDATE_FROM_PARENT, true);
                    
                    soundEmittersObject.LocalPosition = new Vector3();
                    soundEmittersObject.LocalRotation = Quaternion.Identity;
                    soundEmittersObject.LocalScale = new Vector3(1.0f, 1.0f, 1.0f);
                }
                else
                {
                    // A root created here does not get the flag or the transform reset on this
                    // get; the next get applies them.
                    soundEmittersObject = CreateObject(Application.SOUND_DEFAULT_ROOT_EMITTER_NAME, Vector3.Zero);
                }
                return soundEmittersObject;
            }
        }
        
        /// <summary>
        /// Initialize the sound manager for using.
        /// </summary>
        public override void OnStart()
        {
            // VoxManager is initialized first and then given the master group name.
            VoxManager.Init();
            
            VoxManager.SetMasterGroup(masterGroupName);            
        }
        
        /// <summary>
        /// Clean up sound manager
        /// </summary>
        public override void OnStop()
        {
            // Stops every group when the manager stops.
            VoxManager.StopAllGroups();
        }
        
        /// <summary>
        /// On the two named events, and only when the event's previous state was Loop, sets or
        /// clears DISABLED on the object of each SoundComponent under the animated object;
        /// SoundComponent.OnUpdate skips its radius checks while DISABLED is set.
        /// </summary>
        protected virtual void AnimatorComponent_GlobalEventHandler(object sender, AnimatorEventArgs animatorEvent)
        {
            if (string.CompareOrdinal(animatorEvent.eventName, "DISABLE_SOUND_COMPONENTS") == 0)
            {
                if (animatorEvent.oldState == AnimatorPlaybackState.Loop || animatorEvent.oldState == AnimatorPlaybackState.Loop)
                {
                    // The cast to SoundComponent[] requires the returned array to have that
                    // element type; an empty result leaves the loop with nothing to do.
                    var transformSoundComponents = (SoundComponent[])animatorEvent.animatedObject.GetComponentsInChildren(typeof(SoundComponent), true);
                    int length = transformSoundComponents.Length;
                    for (int i = 0; i < length; i++)
                    {
                        transformSoundComponents[i].GameObject.SetFlag(object3DFlag.DISABLED, true);
                    }
                }
            }
            else if (string.CompareOrdinal(animatorEvent.eventName, "ENABLE_SOUND_COMPONENTS") == 0)
            {
                if (animatorEvent.oldState == AnimatorPlaybackState.Loop || animatorEvent.oldState == AnimatorPlaybackState.Loop)
                {
                    var transformSoundComponents = (SoundComponent[])animatorEvent.animatedObject.GetComponentsInChildren(typeof(SoundComponent), true);
                    int length = transformSoundComponents.Length;
                    for (int i = 0; i < length; i++)
                    {
                        // ResetFlag clears the flag, so those objects' radius checks resume on
                        // their next update.
                        transformSoundComponents[i].GameObject.ResetFlag(object3DFlag.DISABLED);
                    }
                }
            }
        }
        
        void Instance_DataChanged(object sender, GameApplication.DataChangedEventArgs e)
        {
            // Keeps currentReverb in step with any write to the preset key; the cast throws when
            // the new value is not a string.
            if (e.key == SoundManager.SOUND_LAST_REVERB_PRESET_KEY)
            {
                this.currentReverb = (string)e.newData;
            }
        }
        
        /// <summary>
        /// Set a preset to reverb
        /// </summary>
        /// <param name="presetName"></param>
        public void SetReverbPreset(string presetName)
        {
            // While an override is in force the new preset is only stored, and
            // RemoveReverbOverride applies it later.
            if (!isReverbOverridden)
            {
                VoxManager.ChangeReverbPreset(presetName);
            }
            this.currentReverb = presetName;
            
            // Stored so that a manager created later restores it in OnCreate.
            Application.Instance.Data[SoundManager.SOUND_LAST_REVERB_PRESET_KEY] = this.currentReverb;
        }
        
        /// <summary>
        /// Remove a reverb when an sound emitter overrides sm reverb
        /// </summary>
        public void RemoveReverbOverride()
        {
            // Without an override there is nothing to undo.
            if (!isReverbOverridden)
            {
                return;
            }
            
            // The flag is cleared before calling SetReverbPreset so that call applies the preset
            // instead of only recording it; for example, OverrideReverb("cave") then
            // SetReverbPreset("hall") records hall, and RemoveReverbOverride then applies hall.
            isReverbOverridden = false;
            // With no stored preset the flag is cleared but the override's preset stays active in
            // VoxManager.
            if (!string.IsNullOrEmpty(this.currentReverb))
            {
                SetReverbPreset(this.currentReverb);
            }
            isReverbOverridden = false;
        }
        
        /// <summary>
        /// Override reverb to sound emitter reverb
        /// </summary>
        /// <param name="overrideReverb"></param>
        public void OverrideReverb(string overrideReverb)
        {
            // A second override is ignored while one is active, so the first override's preset
            // stays until it is removed.
            if (isReverbOverridden)
            {
                return;
            }
            
            isReverbOverridden = true;
            VoxManager.ChangeReverbPreset(overrideReverb);
        }
        
        /// <summary>
        /// Stops the looped emitter of this handle; a handle of no living emitter does nothing.
        /// </summary>
        public void StopLoopedEmitter(IntPtr handle)
        {
            SoundEmitter emitter = SoundEmitter.FromHandle(handle);
            if (emitter != null)
            {
                emitter.Stop();
            }
        }
        
        /// <summary>
        /// Stops and releases the emitter of this handle that played on the game object.
        /// </summary>
        public void UnregisterEmitter(GameObject gameObject, IntPtr handle)
        {
            // The emitter is found by its handle alone; gameObject takes no part.
            SoundEmitter emitter = SoundEmitter.FromHandle(handle);
            if (emitter != null)
            {
                // Stop runs before Dispose; the emitter must not be used after this call.
                emitter.Stop();
                emitter.Dispose();
            }
        }
        
        /// <summary>
        /// The id by which the manager knows the emitter: its native handle.
        /// </summary>
        public IntPtr GetEmitterId(SoundEmitter emitter)
        {
            // Dereferences emitter, so a null argument throws NullReferenceException.
            return emitter.Handle;
        }
        
        /// <summary>
        /// Releases the emitter of this id; one already destroyed is skipped.
        /// </summary>
        public void SoundItemDestroyed(IntPtr id)
        {
            // Unlike UnregisterEmitter, this disposes the emitter without calling Stop first.
            SoundEmitter emitter = SoundEmitter.FromHandle(id);
            if (emitter != null)
            {
                emitter.Dispose();
            }
        }
        
        [TemplateIgnore(false)]
        public  List<string>  Packs {  set { packs = value; } }
        public  string  MasterGroupName {  set { masterGroupName = value; } }
        /// <summary>
        /// Level 1 sends tokens 51, 52, 13 and 15 to SoundEmitterTemplate,
        /// NumberOfSoundEmitterInstanceToPrePool, Packs and MasterGroupName; each cast throws on a
        /// value of another type, and unboxing null to int throws NullReferenceException.
        /// </summary>
        void IFastAccess.SetFastValue(int token,int level,object value)
        {
            switch(level)
            {
                        case 1:
                            switch(token)
                            {
                                case 51: 
                                    SoundEmitterTemplate=(string)value;
                                                       
                                    break;
                                case 52: 
                                    NumberOfSoundEmitterInstanceToPrePool=(int)value;
                                                       
                                    break;
                                case 13: 
                                    Packs=(List<string>)value;
                                                       
                                    break;
                                case 15: 
                                    MasterGroupName=(string)value;
                                                       
                                    break;
                                }
                                break;
                }
        }
    
    }
    [Component("Audio/Sound",false)]
    [KeepInHeadlessMode(false)]
    public partial class SoundComponent : Component,IFastAccess
    {
        public SoundComponent()
        {
        }
    
        /// <summary>
        /// Label of the sound; when it is null or empty, PlaySound does nothing.
        /// </summary>
        string sound;
        /// <summary>
        /// Fade-in passed to Play; a value above Math.Epsilon also makes the emitter's volume
        /// modifier start at 0.
        /// </summary>
        float fadein;
        /// <summary>
        /// Fade-out passed to Stop whenever this component stops or replaces its emitter.
        /// </summary>
        float fadeout;
        
        /// <summary>
        /// Set in OnStart: true when the component has a transform and its object lacks SOUND_2D.
        /// </summary>
        bool is3d;
        /// <summary>
        /// Square of the audible radius; OnUpdate compares it against the squared listener
        /// distance, so no square root is needed.
        /// </summary>
        float radiusSQ;
        // 	Value indicating whether we are inside radius.
        bool isInsideRadius;
        // 	Reference to emitter if it exists for this sound.
        SoundEmitter emitter;
        // Follow gameobject.
        GameObject followGameObject;
        
        // Current volume.
        float volume = 1.0f;
        
        /// <summary>
        /// The payload of the component's sound, as the sound manager keeps it.
        /// </summary>
        SoundAssetPayload SoundAssetPayload
        {
            // Looked up through VoxManager on every get, so OnUpdate can trigger two lookups in
            // one frame.
            get { return VoxManager.LoadSoundAssetPayload(sound); }
        }
        
        /// <summary>
        /// The transform of the component's object (none while the component is on no object).
        /// </summary>
        GameObjectTransform Transform
        {
            get { return GameObject != null ? GameObject.Transform : null; }
        }
        
        [Sound]
        public  string  Sound {  set { sound = value; } }
        
        /// <summary>
        /// Set a fade in value for the componenet.
        /// </summary>
        public float FadeIn { set { fadein = value; } }
        
        /// <summary>
        /// Set a fade out value for the componenet.
        /// </summary>
        public float FadeOut { set { fadeout = value; } }
        
        /// <summary>
        /// Set a GameObject to follow.
        /// </summary>
        [Browsable(false)]
        [TemplateIgnore(true)]
        public GameObject FollowGameObject { set { followGameObject = value; } }
        
        public override void OnDeactivate()
        {
            StopSound();
        }
        
        /// <summary>
        /// Activation only stops a leftover emitter; playing starts in OnStart, or in OnUpdate when
        /// the listener enters the radius.
        /// </summary>
        public override void OnActivate()
        {
            StopSound();
        }
        
        /// <summary>
        /// Play the sound if this component is a 2d sound and is audible.
        /// </summary>
        public override void OnStart()
        {
            if (currentConfiguration.HeadlessMode)
            {
                return;
            }
            
            // Without a transform the sound is treated as 2D whatever its flags are.
            is3d = Transform != null && !GameObject.HasFlag(object3DFlag.SOUND_2D);
            if (is3d)
            {
                // The radius starts at 1, so radiusSQ is 1; on the VersionOlderThan(20, 4) path,
                // if SetFlag reports false, the radius becomes 5000 and radiusSQ becomes
                // 25,000,000.
                int radiusORI = 1;
                if (Ixtarex.Util.AssetPackage.VersionOlderThan(20, 4))
                {
                    if (!GameObject.SetFlag(object3DFlag.SOUND_3D, true))
                    {
                        // Plays a label built from a fixed prefix and the object's name at the
                        // object's position.
                        VoxManager.PlaySound("sound.3d.wrong.radius.set" + this.GameObject.Name, this.GameObject.WorldPosition);
                        radiusORI = 5000;
                    }
                }
                radiusSQ = radiusORI * radiusORI;
            }
            
            // Runs for 3D sounds as well, before any radius check has taken place.
            PlaySound();
        }
        
        /// <summary>
        /// Stop the sound on exit.
        /// </summary>
        public override void OnStop()
        {
            if (currentConfiguration.HeadlessMode)
            {
                return;
            }
            
            StopSound();
            
            Emitter_Disposed(emitter);
        }
        
        /// <summary>
        /// Called on update, if the component is a 3D sound then check whether we are inside radius.
        /// </summary>
        public override void OnUpdate()
        {
            // In headless mode the component neither follows its target nor checks its radius.
            if (currentConfiguration.HeadlessMode)
            {
                return;
            }
            
            // Follow an object.
            if (followGameObject != null)
            {
                var followPosition = followGameObject.WorldPosition;
                var currentPosition = GameObject.WorldPosition;
                // Only X and Y are copied, so the object keeps its own Z; for example, a target at
                // (3,4,9) moves an object at (0,0,2) to (3,4,2).
                currentPosition.X = followPosition.X;
                currentPosition.Y = followPosition.Y;
                GameObject.WorldPosition = currentPosition;
            }
            
            // Radius checks run only for a 3D sound that has an emitter on an enabled object.
            if (!is3d || emitter == null || GameObject.HasFlag(object3DFlag.DISABLED))
            {
                return;
            }
            
            // Squared listener-to-emitter distance; with radiusSQ 1, a listener 0.5 away gives
            // 0.25, which is inside, and one exactly 1 away gives 1, which is outside because the
            // test is strict.
            float sqdist = (VoxManager.ListenerPosition - emitter.WorldPosition).LengthSq;
            bool isInside = (sqdist < radiusSQ);
            if (isInside == isInsideRadius)
            {
                // With no crossing this frame, a sound that is still inside but whose event is no
                // longer valid gets a new event on the same emitter, with the stored volume and
                // fade-in.
                if (isInside && this.SoundAssetPayload != null && !emitter.CurrentEvent.IsValid && !currentConfiguration.HeadlessMode)
                {
                    // Just reopen the event.
                    emitter.Event = this.SoundAssetPayload.Open(emitter.Controller);
                    emitter.Event.SetParameterValue("global_volume", volume);
                    emitter.Play(fadein);
                }
                return;
            }
            
            // The state changes only on a crossing, so PlaySound or StopSound runs once per entry
            // or exit rather than every frame.
            isInsideRadius = isInside;
            
            if (isInsideRadius)
            {
                PlaySound();
            }
            else
            {
                StopSound();
            }
        }
        
        /// <summary>
        /// Plays the sound! Well, if it is not playing yet.
        /// </summary>
        void PlaySound()
        {
            if (currentConfiguration.HeadlessMode)
            {
                return;
            }
            
            
            // GameObject is needed below for its position and flags.
            if (string.IsNullOrEmpty(sound) || GameObject == null)
            {
                return;
            }
            
            SoundEmitter localEmitter = emitter;
            // Already playing!
            if (localEmitter != null)
            {
                return;
            }
            
            // A label that VoxManager cannot resolve gives a null payload, and no emitter is made.
            SoundAssetPayload payload = VoxManager.LoadSoundAssetPayload(sound);
           
            if (payload == null)
            {
                return;
            }
            
            SoundEmitter.EmitterCreationToken token = new SoundEmitter.EmitterCreationToken();
            // The creation token carries the payload's owner as its master.
            token.settings.master = payload.owner;
            if (is3d)
            {
                // 3D emitters are created at the object's current world position.
                emitter = token.Create(this.GameObject.WorldPosition);
            }
            else
            {
                // 2D emitters are persistent and always carry the OnStart play condition;
                // OnGamePause is added when the object has SOUND_2D_PAUSE.
                SoundEmitter.PlayConditionFlags playConditionFlags = SoundEmitter.PlayConditionFlags.PlayConditionFlagOnStart;
                if (GameObject.HasFlag(object3DFlag.SOUND_2D_PAUSE))
                {
                    playConditionFlags |= SoundEmitter.PlayConditionFlags.PlayConditionFlagOnGamePause;
                }
                
                emitter = token.CreatePersistent(playConditionFlags);
                if (emitter != null)
                {
                    // The speech locale is chosen only when localeVersion.speech equals
                    // localeVersion.Version; otherwise the music-and-effects locale is used.
                    emitter.locale = (localeVersion.speech == localeVersion.Version) ? SoundLocale.SoundLocaleSpeech : SoundLocale.SoundLocaleMusicAndEffect;
                    emitter.GameObject = GameObject;
                }
                else
                {
                    // If emitter has excedeed, it returs null when it's persistent
                    int persistentSize = VoxManager.NumberOfPersistentEmitters;
                    int pooledSize = VoxManager.NumberOfPooledEmitters;
                    // Logs both emitter counts and returns without playing; emitter stays null, so
                    // a later PlaySound can try again.
                    Logger.LogErrorChannel("SoundSystem", string.Concat("Unable to allocate any more Emitters. PercistentSize=", persistentSize, " PooledSize=",pooledSize));
                    return;
                }
            }
            
            // With a fade-in above Math.Epsilon the modifier starts at 0, otherwise at 1; fadein
            // itself is passed to Play below.
            if (fadein > Math.Epsilon)
            {
                emitter.VolumeModifier = 0.0f;
            }
            else
            {
                emitter.VolumeModifier = 1.0f;
            }
            
            // When the emitter is disposed while the field still holds it, the field is cleared, so
            // a finished or reclaimed emitter does not block the next PlaySound.
            emitter.Disposed += new SoundEmitter.DisposedDelegate(Emitter_Disposed);
            
            // The same 2D/3D adaptation values go to every emitter this method makes: level 0,
            // distance 350, distance multiplier 1, and the TIERS_2D3D_STOP stop type.
            emitter.Adaptation2D3DLevel = 0.0f;
            emitter.Adaptation2D3DDistance = 350.0f;
            emitter.MaxDistanceMultiplier = 1.0f;
            emitter.StopType = SoundEmitter.TIERS_2D3D_STOP;
            
            string eventFile = sound;
            int exCnt = 1;
            // Trace: the bare label is tried first, then label.ex1; after that failure eventFile
            // becomes label.ex2 and exCnt reaches 3, so the loop logs and breaks without trying
            // it. Two names are tried in all, and Play is still reached afterwards.
            while (!emitter.LoadEvent(eventFile))
            {
                eventFile = sound + ".ex" + exCnt;
                exCnt++;
                
                if (exCnt >= 3)
                {
                    Logger.LogErrorChannel("SoundComponent", "Cannot find an emitter for sound" + sound + ".ex1 or " + sound + ".ex1, will stop now we stop the infinite loop ; object =" + this.GameObject.Name);
                    break;
                }
            }
            
            // Applying the stored volume before Play lets a SetVolume call made while no emitter
            // existed take effect here.
            emitter.Event.SetParameterValue("global_volume", volume);
            emitter.Play(fadein);
        }
        
        void Emitter_Disposed(SoundEmitter localEmitter)
        {
            // Clears the field only when the disposed emitter is the one held, so disposal of an
            // older, replaced emitter leaves a newer one untouched.
            if (emitter == localEmitter)
            {
                emitter = null;
            }
        }
        
        /// <summary>
        /// The emitter of this component's sound at its object: the one it plays, else a new one
        /// made as PlaySound makes it (not played yet); one of an earlier sound is stopped first.
        /// </summary>
        public SoundEmitter SoundEmitter
        {
            get
            {
                // After Sound changes, the old emitter is faded out and dropped; its Disposed
                // handler stays attached, but Emitter_Disposed ignores it once the field holds
                // another emitter.
                if (emitter != null && emitter.Label != sound)
                {
                    emitter.Stop(fadeout);
                    emitter = null;
                }
                if (emitter == null)
                {
                    // Built directly from a fresh token, so none of PlaySound's settings apply
                    // (master, modifier, adaptation, event loading); SetVolume gets the stored
                    // volume and 0 as its second argument.
                    emitter = new SoundEmitter(World, new SoundEmitter.EmitterCreationToken(), sound, GameObject.WorldPosition);
                    emitter.Disposed += Emitter_Disposed;
                    emitter.SetVolume(volume, 0.0f);
                }
                return emitter;
            }
        }
        
        /// <summary>
        /// Stop playing the sound
        /// </summary>
        void StopSound()
        {
            if (currentConfiguration.HeadlessMode)
            {
                return;
            }
            
            
            // Works on a local copy, then clears the field so the next PlaySound creates a new
            // emitter; the stopped emitter is not disposed here.
            SoundEmitter localEmitter = emitter;
            if (localEmitter == null)
            {
                return;
            }
            
            localEmitter.Stop(fadeout);
            
            emitter = null;
        }
        
        /// <summary>
        /// Set the sound volume.
        /// </summary>
        public void SetVolume(float volume)
        {
            // With an emitter, the value goes to its event's global_volume parameter at once; in
            // either branch it is stored for emitters created later.
            if (emitter != null)
            {
                emitter.Event.SetParameterValue("global_volume", volume);
                this.volume = volume;
            }
            else
            {
                this.volume = volume;
            }
        }
        /// <summary>
        /// Level 1, token 51 sets Sound; a new label reaches the SoundEmitter getter at once, but
        /// PlaySound keeps the current emitter until it is stopped.
        /// </summary>
        void IFastAccess.SetFastValue(int token,int level,object value)
        {
            switch(level)
            {
                        case 1:
                            switch(token)
                            {
                                case 51: 
                                    Sound=(string)value;
                                                       
                                    break;
                                }
                                break;
                }
        }
    
    }
    /// <summary>
    /// Base for tag components: holds an exclusion flag and reports changes to it through an event.
    /// </summary>
    public abstract class TagComponent : Component,IFastAccess
    {
        protected TagComponent()
        {
        }
    
        bool ignore;
        
        public bool Ignore
        {
            // Reads and writes ignore on the TagComponent that GetComponent finds on this object,
            // which is not necessarily this instance.
            get { return this.GetComponent<TagComponent>().ignore; }
            protected set { this.GetComponent<TagComponent>().ignore = value; }
        }

        /// <summary>
        /// Whether the tag is excluded (its object's tags are ignored); a change is told to
        /// IsExcludedStateChanged with whether the tag is now included.
        /// </summary>
        public bool IsExcluded
        {
            get { return Ignore; }
            set
            {
                // Setting the value it already has raises nothing.
                if (Ignore != value)
                {
                    Ignore = value;
                    if (IsExcludedStateChanged != null)
                    {
                        IsExcludedStateChanged(!value);
                    }
                }
            }
        }

        public event Action<bool> IsExcludedStateChanged;

        /// <summary>
        /// Where the tag's object stands in the world.
        /// </summary>
        public Vector3 AbsolutePosition
        {
            // Dereferences GameObject, so it throws while the tag is on no object.
            get { return this.GameObject.WorldPosition; }
        }
        void IFastAccess.SetFastValue(int token,int level,object value)
        {
            switch(level)
            {
            }
        }
    
    }
    internal static class GameObjectTagExtension
    {
        /// <summary>
        /// True when the object holds a GameObjectTag of that name whose value is the given tag's,
        /// any value when the given tag's value is empty.
        /// </summary>
        public static bool TagHasObject(this GameObject gameObject, string name, GameObjectTag tag)
        {
            // The ?. makes a null tag behave like one with an empty value, so a null tag, or one
            // whose Value is null or empty, matches any GameObjectTag of that name.
            return gameObject.Components.OfType<GameObjectTag>().Any(t => t.Name == name && (string.IsNullOrEmpty(tag?.Value) || t.Value == tag.Value));
        }
    }
    [Component("Visibility/Detector",false)]
    public partial class VisibleSetDetector : Component,IFastAccess
    {
        public VisibleSetDetector()
        {
        }
    
        bool freeze;
        bool showViewBox;
        VisibilityMode mode;
        
        public bool Freeze { set { freeze = value; } }
        
        /// <summary>
        /// Switching into DynamicMesh sets the object's hint to None, and switching out of it sets
        /// ParentTransform; other changes leave the hint alone, and mode starts at the enum's
        /// default value.
        /// </summary>
        public VisibilityMode Mode { set { if (value == VisibilityMode.DynamicMesh && this.mode != VisibilityMode.DynamicMesh) GameObject.LogicDependencyHint = LogicDependencyHint.None; else if (value != VisibilityMode.DynamicMesh && mode == VisibilityMode.DynamicMesh) GameObject.LogicDependencyHint = LogicDependencyHint.ParentTransform; mode = value; } }
        
        public override void OnEditorUpdate()
        {
        }
        
        public override void OnUpdate()
        {
        }
        
        /// <summary>
        /// Not reachable through SetFastValue, which maps only tokens 53 and 54.
        /// </summary>
        public bool ShowViewBox { set { showViewBox = value; } }
        /// <summary>
        /// Level 1 maps token 53 to Freeze and token 54 to Mode; unboxing a null or mistyped value
        /// throws.
        /// </summary>
        void IFastAccess.SetFastValue(int token,int level,object value)
        {
            switch(level)
            {
                        case 1:
                            switch(token)
                            {
                                case 53: 
                                    Freeze=(bool)value;
                                                       
                                    break;
                                case 54: 
                                    Mode=(VisibilityMode)value;
                                                       
                                    break;
                                }
                                break;
                }
        }
    
    }
    /// <summary>
    /// Carries no state, and its fast-value entry ignores every level.
    /// </summary>
    [Component("Visibility/Filter",false)]
    public class VisibleSetFilter : Component,IFastAccess
    {
        public VisibleSetFilter()
        {
        }
        void IFastAccess.SetFastValue(int token,int level,object value)
        {
            switch(level)
            {
            }
        }
    
    }
    /// <summary>
    /// Mesh component that derives a horizontal profile (min, max, inclusive width) and a height
    /// from the mesh on its parent object.
    /// </summary>
    [Component("Visibility/Floor",false)]
    public class VisibleSetFloor : MeshComponent,IFastAccess
    {
        public VisibleSetFloor()
        {
        }
        /// <summary>
        /// Set from the top of the element's world view box when the render data has no profile
        /// range.
        /// </summary>
        float profileHeight;
        int profileTotal;
        int profileMin;
        int profileMax;
        
        VisibilityProfileElementType profileElement;
        VisibilityProfileMode profileMode;
        
        // Link to the target mesh to be hidden
        MeshComponent targetMesh;
        
        /// <summary>
        /// Takes the element from targetMesh's IVisibilityProfileElement, or from the nearest
        /// ancestor's when profileElement is AnimatedObject; returns early and leaves the fields
        /// unchanged when there is no target, no ancestor element or no mesh asset.
        /// </summary>
        void UpdateProfile()
        {
            if (targetMesh == null)
            {
                return;
            }
            // See if the target mesh has a visible test to use.
            IVisibilityProfileElement element = targetMesh.GetComponent<IVisibilityProfileElement>();
            var renderData = element.RenderData;
            
            if (profileElement == VisibilityProfileElementType.AnimatedObject)
            {
                element = targetMesh.GetComponentInAncestors<IVisibilityProfileElement>();
                if (element == null)
                {
                    return;
                }
                renderData = element.RenderData;
            }
            
            // Check AABB first
            Range<int> pr = renderData.ProfileRange;
            // A (0,0) range counts as unset, so the bounds come from the view: for example, center
            // X 10 and radius X 2.5 give min (int)7.5 = 7 and max (int)12.5 = 12.
            if (pr.Min == 0 && pr.Max == 0)
            {
                // Compute AABB with transform origin lookup
                Box3 box = element.WorldViewBox;
                
                profileHeight = box.Max.Y;
                profileTotal = (int)(element.WorldViewCenter.X - element.WorldViewRadius.X);
                profileMin = (int)(element.WorldViewCenter.X - element.WorldViewRadius.X);
                profileMax = (int)(element.WorldViewCenter.X + element.WorldViewRadius.X);
                
                return;
            }
            
            // Without a mesh asset the render data's range is not applied.
            MeshAsset asset = renderData.MeshAsset;
            if (asset == null)
            {
                return;
            }
            
            //  Take the overall min/max of the given element
            // Transformed view box
            profileMin = (int)(element.Transform.Position.X + pr.Min);
            // The range is offset by the element's X position and truncated; for example, position
            // X 4.6 and range 2..6 give min (int)6.6 = 6 and max (int)10.6 = 10.
            profileMax = (int)(element.Transform.Position.X + pr.Max);
            
            // Counts both ends: min 6 and max 10 give a total of 5.
            profileTotal = (profileMax - profileMin) + 1;
        }
        
        /// <summary>
        /// Recomputes the profile on demand; it is also reachable as fast-value token 58.
        /// </summary>
        [Verb]
        void Refresh()
        {
            UpdateProfile();
        }
        
        /// <summary>
        /// Used to begin checking visibility from a given element
        /// </summary>
        public VisibilityProfileElementType ProfileElement { set { profileElement = value; UpdateProfile(); } }
        
        /// <summary>
        /// The mode of the profile, used in the engine (mostly obsolete)
        /// </summary>
        public VisibilityProfileMode ProfileMode { set { profileMode = value; UpdateProfile(); } }
        
        /// <summary>
        /// The height of the profile, that visibility is checked against
        /// </summary>
        public float ProfileHeight { set { profileHeight = value; UpdateProfile(); } }
        
        /// <summary>
        /// Copied from mesh, the minimum through maximum mesh pixels wide/high to hide when forced
        /// </summary>
        public Range<int> ProfileRange { set { profileMin = value.Min; profileMax = value.Max; profileTotal = (profileMax - profileMin) + 1; UpdateProfile(); } }
        
        protected override void OnCreate()
        {
            // The base creation step runs before the target is looked up and the profile is read.
            base.OnCreate();
            
            // Requires a parent object; the first MeshComponent on it becomes the target, and null
            // when it has none.
            targetMesh = GameObject.Parent.Components.OfType<MeshComponent>().FirstOrDefault();
            UpdateProfile();
        }
        /// <summary>
        /// Level 1 maps tokens 55, 56, 52 and 57 to the profile setters, each of which calls
        /// UpdateProfile, so a range set through ProfileRange is overwritten whenever the target
        /// yields bounds; token 58 calls Refresh and ignores value.
        /// </summary>
        void IFastAccess.SetFastValue(int token,int level,object value)
        {
            switch(level)
            {
                        case 1:
                            switch(token)
                            {
                                case 55: 
                                    ProfileElement=(VisibilityProfileElementType)value;
                                                       
                                    break;
                                case 56: 
                                    ProfileMode=(VisibilityProfileMode)value;
                                                       
                                    break;
                                case 52: 
                                    ProfileHeight=(float)value;
                                                       
                                    break;
                                case 57: 
                                    ProfileRange=(Ixtarex.Engine.Range<int>)value;
                                                       
                                    break;
                                case 58:
                                    Refresh();
                                               
                                    break;
                                }
                                break;
                }
        }
    
    }
}
