using static Ixtarex.Engine.Math;
using Ixtarex.Templates;
using Ixtarex.Util;
using System;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
	/// <summary>
	/// Sound emitter
	/// </summary>
	[Component("Audio/Sound", true)]
	public class SoundEmitterComponent : Component
	{
		[TemplateIgnore( true )]
		public SoundEmitter SoundEmitter { get; private set; }

		[TemplateIgnore( true )]
		public GameObject FollowGameObject { get; private set; }

		public event Action InitializedEvent;

		/// <summary>
		/// Initialize soundemittercomponent
		/// </summary>
		/// <param name="soundEmitter">sound emitter</param>
		/// <param name="disposeOnStop">dispose sound on script component stop</param>
		public void Initialize( SoundEmitter soundEmitter, GameObject followGameObject, bool disposeOnStop = true )
		{
			SoundEmitter = soundEmitter;
			FollowGameObject = followGameObject;
			this.disposeOnStop = disposeOnStop;

			// Raised after the fields are set so handlers can read SoundEmitter and
			// FollowGameObject.
			if( InitializedEvent != null )
				InitializedEvent();
		}

		void SoundEmitter_Disposed( SoundEmitter emitter )
		{
			// A dispose arriving while a stop is pending is recorded as STOPPED.
			if( mustDispose )
				currentState = SoundEmitter.SoundEmitterStateType.STOPPED;
		}

		void SoundEmitter_StateChanged( object sender, SoundEmitter.SoundEmitterStateChangeEventArgs e )
		{
			// A transition from STARTING straight to STOPPED clears mustDispose.
			if( e.oldState == SoundEmitter.SoundEmitterStateType.STARTING && SoundEmitter.State == SoundEmitter.SoundEmitterStateType.STOPPED )
				mustDispose = false;

			currentState = SoundEmitter.State;
		}

		/// <summary>
		/// On start
		/// </summary>
		public override void OnStart()
		{
			// StateChanged is subscribed only while the emitter is still starting.
			if( SoundEmitter.State == SoundEmitter.SoundEmitterStateType.STARTING )
			{
				mustDispose = false;
				SoundEmitter.StateChanged += SoundEmitter_StateChanged;
			}

			SoundEmitter.Disposed += SoundEmitter_Disposed;
		}

		/// <summary>
		/// On stop
		/// </summary>
		public override void OnStop()
		{
			if( disposeOnStop )
				mustDispose = true;
		}

		protected override void OnDestroy()
		{
			// An emitter still STARTING is not flagged for stopping here.
			if( SoundEmitter.State != SoundEmitter.SoundEmitterStateType.STARTING )
				mustDispose = true;

			SoundEmitter.StateChanged -= SoundEmitter_StateChanged;
			SoundEmitter.Disposed -= SoundEmitter_Disposed;
		}

		public override void OnPostUpdate()
		{
			currentState = SoundEmitter.State;

			// The stop is requested only in these states. In any other state mustDispose stays set
			// and is checked again every post-update.
			if( mustDispose &&
				( currentState == SoundEmitter.SoundEmitterStateType.RUNNING ||
				currentState == SoundEmitter.SoundEmitterStateType.STOPPING ||
				currentState == SoundEmitter.SoundEmitterStateType.LOCAL_STOPPING ) )
			{
				DisposeEmitter();
			}
		}

		void DisposeEmitter()
		{
			SoundEmitter.RequestStop();
		}

		/// <summary>
		/// Force update position of the sound to avoid frame delay
		/// Should only be required in deterministic mode if for some reason it's an issue
		/// </summary>
		public void UpdatePosition()
		{
			// Does nothing without a follow object.
			if( FollowGameObject != null )
			{
				SoundEmitter.SetPosition( FollowGameObject.WorldPosition );
			}
		}

		SoundEmitter.SoundEmitterStateType currentState;
		bool disposeOnStop;
		bool mustDispose;

	}
}
