using Ixtarex.Engine;
using Ixtarex.Templates;
using MonoTouch;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
namespace Ixtarex.Engine
{
	public class SoundEmitter : ISound, IDisposable, INativeReference
	{
		/// <summary>
		/// Owns a native pointer of its own, which is why it is IDisposable apart from the emitter.
		/// Its useOcclusionBus flag corresponds to the parameter of the same name on the native
		/// initialize call.
		/// </summary>
		public class EmitterCreationToken : IDisposable
		{
			private IntPtr nativeObject;

			private IntPtr NativeObject
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				set { }
			}

			public bool useOcclusionBus;

			/// <summary>
			/// What the emitter is made with: master names the group it plays in (the sound
			/// manager's master group when null).
			/// </summary>
			public struct Settings
			{
				public string master;
			}

			public Settings settings;

			/// <summary>
			/// Pooled for an emitter made by Create or the constructor, persistent for CreatePersistent.
			/// </summary>
			public EmitterType emitterType;

			[MethodImpl(MethodImplOptions.NoInlining)]
			public EmitterCreationToken() { }

			/// <summary>
			/// Makes a pooled emitter at the position; LoadEvent then loads its sound.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			public SoundEmitter Create(Vector3 position)
			{
				emitterType = EmitterType.EmitterTypePooled;
				return new SoundEmitter(this, position);
			}

			/// <summary>
			/// Makes a persistent emitter that plays on the conditions; LoadEvent then loads its sound.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			public SoundEmitter CreatePersistent(PlayConditionFlags playConditionFlags)
			{
				emitterType = EmitterType.EmitterTypePersistent;
				return new SoundEmitter(this, Vector3.Zero) { PlayConditions = playConditionFlags };
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void Dispose() { }
		}

		/// <summary>
		/// This signature is what native code invokes for each state change, so it must stay in
		/// step with the callback type the native constructor expects.
		/// </summary>
		public delegate void OnEmitterStateChangedFunction(IntPtr instance, SoundEmitter.SoundEmitterStateType state);

		/// <summary>
		/// Apart from Error, every value is a distinct bit, and 8 is unused. A masked test such as
		/// (state &amp; Playing) != 0 therefore picks out a single state. Error is zero and never
		/// passes a mask test, so it has to be compared directly.
		/// </summary>
		public enum SoundEmitterStateType
		{
			Error = 0,
			Playing = 1,
			Paused = 2,
			Stopped = 4,
			FadingIn = 16,

			// The names the emitter component reads the same states by: starting is fading in,
			// running is playing; a stop, asked here or not, fades out until the emitter has stopped.
			STARTING = FadingIn,
			RUNNING = Playing,
			STOPPING = FadingOut,
			LOCAL_STOPPING = FadingOut,
			STOPPED = Stopped,

			FadingOut = 32
		}

		public enum EmitterType
		{
			EmitterTypePooled,
			EmitterTypePersistent
		}

		/// <summary>
		/// When a persistent emitter plays: from its start, and also while the game is paused.
		/// </summary>
		[Flags]
		public enum PlayConditionFlags
		{
			PlayConditionFlagOnStart = 1,
			PlayConditionFlagOnGamePause = 2
		}

		/// <summary>
		/// A sound loaded into an emitter: valid while the emitter still holds it and it has not
		/// stopped. Its "global_volume" parameter is the emitter's volume.
		/// </summary>
		public class SoundEvent
		{
			private readonly SoundEmitter emitter;
			private readonly IntPtr handle;

			internal SoundEvent(SoundEmitter emitter)
			{
				this.emitter = emitter;
				handle = emitter.self;
			}

			public bool IsValid
			{
				get { return handle != IntPtr.Zero && handle == emitter.self && emitter.State != SoundEmitterStateType.Stopped; }
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void SetParameterValue(string name, float value)
			{
				if (name != "global_volume")
					return;
				emitter.globalVolume = value;
				SoundEmitter_SetVolume(handle, value * emitter.VolumeModifier, 0.0f);
			}
		}

		/// <summary>
		/// Carries the state an emitter has just entered to StateChanged handlers.
		/// </summary>
		public class SoundEmitterStateChangeEventArgs : EventArgs
		{
			private SoundEmitter.SoundEmitterStateType state;

			private SoundEmitter.SoundEmitterStateType State
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				set { state = value; }
			}

			/// <summary>
			/// True when the emitter has stopped.
			/// </summary>
			public readonly bool isStopping;

			/// <summary>
			/// The state the emitter was in before this change.
			/// </summary>
			public SoundEmitter.SoundEmitterStateType oldState;

			[MethodImpl(MethodImplOptions.NoInlining)]
			public SoundEmitterStateChangeEventArgs(SoundEmitter.SoundEmitterStateType state) { State = state; isStopping = state == SoundEmitterStateType.Stopped; }
		}

		private bool disposeOnStop;

		private int stateChangedRefCount;

		/// <summary>
		/// Handles Disposed: it is handed the emitter that was disposed.
		/// </summary>
		public delegate void DisposedDelegate(SoundEmitter emitter);

		public event DisposedDelegate Disposed;
		[MethodImpl(MethodImplOptions.NoInlining)]
		public SoundEmitter(World world, SoundEmitter.EmitterCreationToken creationToken, string label, Vector3 position, float refDistance = -1f, float maxDistance = -1f, float preciseDelay = -1f, bool asyncCreation = true)
		{
			Label = label;
			this.position = position;
			this.creationToken = creationToken;
			ConstructNative(IntPtr.Zero, label, position, refDistance, maxDistance, creationToken.settings.master ?? VoxManager.MasterGroupName, OnEmitterStateChangedDelegate, label, preciseDelay, asyncCreation);
			AssignInstance(this);
			Event = CurrentEvent;
			Initialize(creationToken);
		}

		/// <summary>
		/// A pooled emitter at the origin, with no sound until LoadEvent.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public SoundEmitter() : this(new SoundEmitter.EmitterCreationToken(), Vector3.Zero)
		{
		}

		/// <summary>
		/// An emitter of the token at the position, with no sound until LoadEvent.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private SoundEmitter(SoundEmitter.EmitterCreationToken creationToken, Vector3 position)
		{
			this.creationToken = creationToken;
			this.position = position;
			Event = CurrentEvent;
			Initialize(creationToken);
		}

		private readonly SoundEmitter.EmitterCreationToken creationToken;

		/// <summary>
		/// Pooled or persistent, as the emitter was made.
		/// </summary>
		public EmitterType Type
		{
			get { return creationToken.emitterType; }
		}

		/// <summary>
		/// When a persistent emitter plays.
		/// </summary>
		public PlayConditionFlags PlayConditions { get; private set; }

		/// <summary>
		/// Loads the sound of the label into the emitter, in place of one loaded before: a native
		/// emitter of it in the token's group. False when the sound engine makes none.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool LoadEvent(string label)
		{
			Label = label;
			ConstructNative(IntPtr.Zero, label, position, -1f, -1f, creationToken.settings.master ?? VoxManager.MasterGroupName, OnEmitterStateChangedDelegate, label, -1f, true);
			if (self == IntPtr.Zero)
				return false;
			AssignInstance(this);
			Event = CurrentEvent;
			return true;
		}

		/// <summary>
		/// The event last opened on the emitter.
		/// </summary>
		public SoundEvent Event { get; set; }

		/// <summary>
		/// The event the emitter holds now.
		/// </summary>
		public SoundEvent CurrentEvent
		{
			get { return new SoundEvent(this); }
		}

		/// <summary>
		/// The emitter on which a payload opens its event again: the emitter itself.
		/// </summary>
		public SoundEmitter Controller
		{
			get { return this; }
		}

		/// <summary>
		/// The living emitters of the type.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int CountOf(EmitterType type)
		{
			lock (instancesMap)
			{
				int count = 0;
				foreach (SoundEmitter soundEmitter in instancesMap.Values)
					if (soundEmitter.Type == type)
						count++;
				return count;
			}
		}

		/// <summary>
		/// The sound the emitter plays.
		/// </summary>
		public string Label { get; private set; }

		/// <summary>
		/// Where the emitter plays: relative to its GameObject when it has one, in the world when
		/// not; set, the emitter moves there.
		/// </summary>
		public Vector3 Position
		{
			get { return gameObject != null ? offset : position; }
			set
			{
				offset = value;
				SetPosition(gameObject != null ? gameObject.WorldPosition + value : value);
			}
		}

		/// <summary>
		/// Where the emitter plays in the world, as last set.
		/// </summary>
		public Vector3 WorldPosition
		{
			get { return position; }
		}

		private Vector3 position;

		private Vector3 offset;

		private GameObject gameObject;

		/// <summary>
		/// The object the emitter plays at; set, the emitter moves to it, with no offset.
		/// </summary>
		public GameObject GameObject
		{
			get { return gameObject; }
			set
			{
				gameObject = value;
				offset = Vector3.Zero;
				if (value != null)
					SetPosition(value.WorldPosition);
			}
		}

		/// <summary>
		/// The localised part of the sounds the emitter plays.
		/// </summary>
		public SoundLocale locale;

		private GameObject root;

		/// <summary>
		/// The emitter's own object in the world, made on first use where the emitter plays; the
		/// sound manager parents it under its emitter roots. It is destroyed with the emitter.
		/// </summary>
		public GameObject Root
		{
			get
			{
				if (root == null)
					root = new GameObject(Label ?? nameof(SoundEmitter)) { WorldPosition = position };
				return root;
			}
		}

		private static GameObject persistentSoundEmitterObject;

		/// <summary>
		/// The object that holds the persistent emitters: a child of the sound manager's emitter
		/// object, made on first use; null while the manager has none.
		/// </summary>
		public static GameObject PersistentSoundEmitterObject
		{
			get
			{
				if (persistentSoundEmitterObject != null && (persistentSoundEmitterObject.Destroyed || persistentSoundEmitterObject.Parent != VoxManager.SoundEmitterObject))
					persistentSoundEmitterObject = null;
				if (persistentSoundEmitterObject == null && VoxManager.SoundEmitterObject != null && !VoxManager.SoundEmitterObject.Destroyed)
					persistentSoundEmitterObject = VoxManager.SoundEmitterObject.CreateChild("PersistentSoundEmitters");
				return persistentSoundEmitterObject;
			}
		}

		/// <summary>
		/// The sequence block that plays this emitter, if any.
		/// </summary>
		public Ixtarex.Sequences.Block SequenceBlock { get; set; }

		public bool DisposeOnStop
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				if (value == disposeOnStop)
					return;
				disposeOnStop = value;
				if (value)
					StateChanged += SoundEmitter_StateChanged_DisposeOnStop;
				else
					StateChanged -= SoundEmitter_StateChanged_DisposeOnStop;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void DisposeThis(object state) { Dispose(); }

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SoundEmitter_StateChanged_DisposeOnStop(object sender, SoundEmitter.SoundEmitterStateChangeEventArgs e)
		{
			if (e.isStopping)
				DisposeThis(null);
		}

		/// <summary>
		/// Initializes the emitter with its token, between the sound manager's pre- and
		/// post-initialize hooks.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void Initialize(SoundEmitter.EmitterCreationToken creationToken)
		{
			VoxManager.PreInitializeDelegate?.Invoke(this, position, creationToken);
			Initialize_private(IntPtr.Zero, creationToken.useOcclusionBus);
			VoxManager.PostInitializeDelegate?.Invoke(this, creationToken);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SoundEmitter_Disposing() { }

		/// <summary>
		/// The "__Internal" library name resolves entry points in the statically linked app binary
		/// rather than a separate library. Cdecl must match how the native side exports each
		/// function, or the stack is left unbalanced.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention =  CallingConvention.Cdecl, EntryPoint = "SoundEmitter_Destruct")]
		private static extern void SoundEmitter_Destruct(IntPtr self);

		/// <summary>
		/// Returns the pointer to the new native emitter. The callback passed here is held by
		/// native code beyond this call.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention =  CallingConvention.Cdecl, EntryPoint = "SoundEmitter_Construct")]
		private static extern IntPtr SoundEmitter_Construct(IntPtr creationToken, string label, IntPtr position, float refDistance, float maxDistance, string group, SoundEmitter.OnEmitterStateChangedFunction onEmitterStateChanged, string debugStr, float preciseDelay, [MarshalAs(UnmanagedType.U1)] bool asyncCreation);

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention =  CallingConvention.Cdecl, EntryPoint = "SoundEmitter_Initialize_private")]
		private static extern void SoundEmitter_Initialize_private(IntPtr self, IntPtr creationInfo, [MarshalAs(UnmanagedType.U1)] bool useOcclusionBus);

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention =  CallingConvention.Cdecl, EntryPoint = "SoundEmitter_Stop_private")]
		private static extern void SoundEmitter_Stop_private(IntPtr self, float fadeTime);

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention =  CallingConvention.Cdecl, EntryPoint = "SoundEmitter_Play_private")]
		private static extern void SoundEmitter_Play_private(IntPtr self, float fadeTime);

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention =  CallingConvention.Cdecl, EntryPoint = "SoundEmitter_PlayVXN_private")]
		private static extern void SoundEmitter_PlayVXN_private(IntPtr self, string state, float fadeTime);

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention =  CallingConvention.Cdecl, EntryPoint = "SoundEmitter_Pause_private")]
		private static extern void SoundEmitter_Pause_private(IntPtr self, float fadeTime);

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention =  CallingConvention.Cdecl, EntryPoint = "SoundEmitter_Resume_private")]
		private static extern void SoundEmitter_Resume_private(IntPtr self, float fadeTime);

		/// <summary>
		/// Marshalling as U1 matches a one-byte native bool. Default bool marshalling reads four
		/// bytes, which would pick up garbage in the upper three. The same applies to every bool
		/// parameter and return in these imports.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention =  CallingConvention.Cdecl, EntryPoint = "SoundEmitter_IsPlaying")]
		[return: MarshalAs(UnmanagedType.U1)]
		private static extern bool SoundEmitter_IsPlaying(IntPtr self);

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention =  CallingConvention.Cdecl, EntryPoint = "SoundEmitter_GetIsPaused")]
		[return: MarshalAs(UnmanagedType.U1)]
		private static extern bool SoundEmitter_GetIsPaused(IntPtr self);

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention =  CallingConvention.Cdecl, EntryPoint = "SoundEmitter_SetPosition")]
		private static extern void SoundEmitter_SetPosition(IntPtr self, IntPtr position);

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention =  CallingConvention.Cdecl, EntryPoint = "SoundEmitter_SetVXNState_private")]
		private static extern void SoundEmitter_SetVXNState_private(IntPtr self, string state);

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention =  CallingConvention.Cdecl, EntryPoint = "SoundEmitter_IsValid_private")]
		[return: MarshalAs(UnmanagedType.U1)]
		private static extern bool SoundEmitter_IsValid_private(IntPtr self);

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention =  CallingConvention.Cdecl, EntryPoint = "SoundEmitter_SetInvalid")]
		private static extern void SoundEmitter_SetInvalid(IntPtr self);

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention =  CallingConvention.Cdecl, EntryPoint = "SoundEmitter_GetRefDistance")]
		private static extern float SoundEmitter_GetRefDistance(IntPtr self);

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention =  CallingConvention.Cdecl, EntryPoint = "SoundEmitter_SetPlayCursor_private")]
		private static extern void SoundEmitter_SetPlayCursor_private(IntPtr self, float time);

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention =  CallingConvention.Cdecl, EntryPoint = "SoundEmitter_SetPitch")]
		private static extern void SoundEmitter_SetPitch(IntPtr self, float pitch);

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention =  CallingConvention.Cdecl, EntryPoint = "SoundEmitter_GetPitch")]
		private static extern float SoundEmitter_GetPitch(IntPtr self);

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention =  CallingConvention.Cdecl, EntryPoint = "SoundEmitter_SetVolume")]
		private static extern void SoundEmitter_SetVolume(IntPtr self, float value, float fadeTime);

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention =  CallingConvention.Cdecl, EntryPoint = "SoundEmitter_SetOcclusionVolume")]
		private static extern void SoundEmitter_SetOcclusionVolume(IntPtr self, float value, float fadeTime);

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention =  CallingConvention.Cdecl, EntryPoint = "SoundEmitter_GetVolume")]
		private static extern float SoundEmitter_GetVolume(IntPtr self);

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention =  CallingConvention.Cdecl, EntryPoint = "SoundEmitter_GetFinalVolume")]
		private static extern float SoundEmitter_GetFinalVolume(IntPtr self);

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention =  CallingConvention.Cdecl, EntryPoint = "SoundEmitter_GetOccludable")]
		[return: MarshalAs(UnmanagedType.U1)]
		private static extern bool SoundEmitter_GetOccludable(IntPtr self);

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention =  CallingConvention.Cdecl, EntryPoint = "SoundEmitter_GetIs3D")]
		[return: MarshalAs(UnmanagedType.U1)]
		private static extern bool SoundEmitter_GetIs3D(IntPtr self);

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention =  CallingConvention.Cdecl, EntryPoint = "SoundEmitter_GetCullingEnabled")]
		[return: MarshalAs(UnmanagedType.U1)]
		private static extern bool SoundEmitter_GetCullingEnabled(IntPtr self);

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention =  CallingConvention.Cdecl, EntryPoint = "SoundEmitter_GetMaxDistance")]
		private static extern float SoundEmitter_GetMaxDistance(IntPtr self);

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention =  CallingConvention.Cdecl, EntryPoint = "SoundEmitter_GetConstructSucceeded")]
		[return: MarshalAs(UnmanagedType.U1)]
		private static extern bool SoundEmitter_GetConstructSucceeded(IntPtr self);

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention =  CallingConvention.Cdecl, EntryPoint = "SoundEmitter_GetDuration")]
		private static extern float SoundEmitter_GetDuration(IntPtr self);

		/// <summary>
		/// What Play did: the emitter plays, or it has no sound to play.
		/// </summary>
		public enum RunState
		{
			Playing,
			Failed
		}

		/// <summary>
		/// When false, Play leaves a playing emitter as it is instead of playing it from the start.
		/// </summary>
		public bool Restart { get; set; } = true;

		private readonly System.Threading.ManualResetEvent stoppedEvent = new System.Threading.ManualResetEvent(false);

		/// <summary>
		/// Set once the emitter has stopped or is disposed; reset by Play.
		/// </summary>
		public System.Threading.WaitHandle WaitHandle
		{
			get { return stoppedEvent; }
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public RunState Play()
		{
			if (self == IntPtr.Zero)
				return RunState.Failed;
			if (Restart || State != SoundEmitterStateType.Playing)
				Play(-1f);
			return RunState.Playing;
		}

		/// <summary>
		/// Plays; with a fade, a volume modifier below 1 is brought up to 1 over the fade.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Play(float fade)
		{
			stoppedEvent.Reset();
			Play_private(fade);
			if (fade > 0.0f && VolumeModifier < 1.0f)
			{
				VolumeModifier = 1.0f;
				SetVolume(globalVolume, fade);
			}
		}

		private float globalVolume = 1.0f;

		/// <summary>
		/// Scales the volume the emitter's event is given (its "global_volume"): 0 silent, 1 full.
		/// </summary>
		public float VolumeModifier { get; set; } = 1.0f;

		/// <summary>
		/// The level of the 2D/3D adaptation (how much of the sound stays 2D once the listener is
		/// within Adaptation2D3DDistance). Kept with the emitter; the sound engine stand-in applies
		/// no adaptation.
		/// </summary>
		public float Adaptation2D3DLevel { get; set; }

		/// <summary>
		/// The distance to the listener under which the 2D/3D adaptation applies. Kept with the
		/// emitter, not applied.
		/// </summary>
		public float Adaptation2D3DDistance { get; set; }

		/// <summary>
		/// Scales the distance beyond which the emitter is not heard. Kept with the emitter, not
		/// applied.
		/// </summary>
		public float MaxDistanceMultiplier { get; set; } = 1.0f;

		/// <summary>
		/// How the emitter stops (TIERS_2D3D_STOP: through its 2D/3D tiers). Kept with the emitter,
		/// not applied.
		/// </summary>
		public int StopType { get; set; }

		public const int TIERS_2D3D_STOP = 1;

		/// <summary>
		/// How many times the sound loops. Kept with the emitter, not applied.
		/// </summary>
		public int Loop { get; set; }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void PlayAt(float time) { }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void PlayVXN(string state, float fade = -1f) { }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetVXNState(string state) { }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Stop(float fade = -1f) { Stop_private(fade); }

		/// <summary>
		/// Asks the emitter to stop (at once); StateChanged reports when it has.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void RequestStop() { Stop(); }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Pause() { Pause(-1f); }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Pause(float fade) { Pause_private(fade); }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Resume(float fade = -1f) { Resume_private(fade); }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void OnStateChanged(SoundEmitter.SoundEmitterStateType state)
		{
			SoundEmitter.SoundEmitterStateType oldState = State;
			State = state;
			if (state == SoundEmitterStateType.Stopped)
				stoppedEvent.Set();
			StateChanged?.Invoke(this, new SoundEmitterStateChangeEventArgs(state) { oldState = oldState });
		}

		/// <summary>
		/// The state native code last reported; fading in until it reports one.
		/// </summary>
		public SoundEmitter.SoundEmitterStateType State { get; private set; } = SoundEmitterStateType.FadingIn;

		public event EventHandler<SoundEmitter.SoundEmitterStateChangeEventArgs> StateChanged;
		private event EventHandler<SoundEmitter.SoundEmitterStateChangeEventArgs> stateChanged
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add { }
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove { }
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void AssignInstance(SoundEmitter soundEmitter)
		{
			lock (instancesMap)
				instancesMap[soundEmitter.self] = soundEmitter;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void UnassignInstance(SoundEmitter soundEmitter)
		{
			lock (instancesMap)
				instancesMap.Remove(soundEmitter.self);
		}

		/// <summary>
		/// Native code calls back through a plain function pointer, so this target has to be static
		/// and carry MonoPInvokeCallback for ahead-of-time compilation. The IntPtr argument is the
		/// only way to tell which emitter changed state.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[MonoPInvokeCallback(typeof(SoundEmitter.OnEmitterStateChangedFunction))]
		private static void OnEmitterStateChanged(IntPtr instance, SoundEmitter.SoundEmitterStateType state)
		{
			SoundEmitter soundEmitter;
			lock (instancesMap)
				instancesMap.TryGetValue(instance, out soundEmitter);
			soundEmitter?.OnStateChanged(state);
		}

		/// <summary>
		/// The native handle that every extern call here takes as its first argument.
		/// </summary>
		[TemplateIgnore(true)]
		IntPtr INativeReference.Self
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return self; }
		}

		[TemplateIgnore(true)]
		private IntPtr self;

		/// <summary>
		/// The native handle of the emitter, by which the sound manager finds it again.
		/// </summary>
		public IntPtr Handle
		{
			get { return self; }
		}

		/// <summary>
		/// The living emitter of this native handle; null when none is.
		/// </summary>
		public static SoundEmitter FromHandle(IntPtr handle)
		{
			SoundEmitter soundEmitter;
			lock (instancesMap)
				instancesMap.TryGetValue(handle, out soundEmitter);
			return soundEmitter;
		}

		protected event Action Disposing;

		private bool autoDestroy;

		private bool disposed;

		/// <summary>
		/// True once the emitter is disposed.
		/// </summary>
		public bool IsDisposed { get { return disposed; } }

		/// <summary>
		/// Takes the native handle returned by construction. autoDestroy defaults to true.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void InitSelf(IntPtr _self, bool autoDestroy = true)
		{
			CloseHandle();
			self = _self;
			this.autoDestroy = autoDestroy;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void CloseHandle()
		{
			if (self == IntPtr.Zero)
				return;
			Disposing?.Invoke();
			UnassignInstance(this);
			if (autoDestroy)
				SoundEmitter_Destruct(self);
			self = IntPtr.Zero;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void IDisposable.Dispose() { Dispose(); }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Dispose()
		{
			if (disposed)
				return;
			disposed = true;
			Dispose2(true);
			GC.SuppressFinalize(this);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void Dispose2(bool disposing)
		{
			CloseHandle();
			stoppedEvent.Set();
			if (root != null)
				root.Destroy();
			Disposed?.Invoke(this);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual unsafe void ConstructNative(IntPtr creationToken, string label, Vector3 position, float refDistance, float maxDistance, string group, SoundEmitter.OnEmitterStateChangedFunction onEmitterStateChanged, string debugStr, float preciseDelay, [MarshalAs(UnmanagedType.U1)] bool asyncCreation)
		{
			InitSelf(SoundEmitter_Construct(creationToken, label, (IntPtr)(&position), refDistance, maxDistance, group, onEmitterStateChanged, debugStr, preciseDelay, asyncCreation));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void Initialize_private(IntPtr creationInfo, [MarshalAs(UnmanagedType.U1)] bool useOcclusionBus) { }

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void Stop_private(float fadeTime) { SoundEmitter_Stop_private(self, fadeTime); }

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void Play_private(float fadeTime) { SoundEmitter_Play_private(self, fadeTime); }

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void PlayVXN_private(string state, float fadeTime) { }

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void Pause_private(float fadeTime) { SoundEmitter_Pause_private(self, fadeTime); }

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void Resume_private(float fadeTime) { SoundEmitter_Resume_private(self, fadeTime); }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public unsafe void SetPosition(Vector3 position)
		{
			this.position = position;
			SoundEmitter_SetPosition(self, (IntPtr)(&position));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void SetVXNState_private(string state) { }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetInvalid() { }

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void SetPlayCursor_private(float time) { }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetVolume(float value, float fadeTime) { SoundEmitter_SetVolume(self, value, fadeTime); }

		/// <summary>
		/// Sets the volume at once, with no fade.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetVolume(float value) { SetVolume(value, 0.0f); }

		/// <summary>
		/// The emitter's volume; set, it changes at once, with no fade.
		/// </summary>
		public float Volume
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return SoundEmitter_GetVolume(self); }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { SetVolume(value); }
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetOcclusionVolume(float value, float fadeTime) { }

		public bool Is3D
		{
			get;
		}

		public bool ConstructSucceeded
		{
			get;
		}

		public bool IsPaused
		{
			get;
		}

		public bool CullingEnabled
		{
			get;
		}

		public float FinalVolume
		{
			get;
		}

		public bool Occludable
		{
			get;
		}

		public float Pitch
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { }
		}

		public float Duration
		{
			get;
		}

		public float MaxDistance
		{
			get;
		}

		/// <summary>
		/// Keyed by native pointer because that pointer is the only identity the state callback
		/// receives. Reaching an emitter from a callback depends on its pointer being present here.
		/// </summary>
		private static Dictionary<IntPtr, SoundEmitter> instancesMap;
		/// <summary>
		/// Keeping the callback delegate in a static field keeps it reachable for the garbage
		/// collector while native code may still call through the pointer made from it. If the
		/// delegate were collected, the native side would be left holding a dangling function
		/// pointer.
		/// </summary>
		private static SoundEmitter.OnEmitterStateChangedFunction OnEmitterStateChangedDelegate;
		[MethodImpl(MethodImplOptions.NoInlining)]
		static SoundEmitter()
		{
			instancesMap = new Dictionary<IntPtr, SoundEmitter>();
			OnEmitterStateChangedDelegate = OnEmitterStateChanged;
		}
	}
}
