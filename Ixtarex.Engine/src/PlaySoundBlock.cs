/*
 * PlaySoundBlock is a sequence action block that plays a sound through a SoundEmitter. Init builds
 * the control and data ports. Run picks an emitter, passes it the GameObject, Position and restart
 * flag, plays it and makes the run wait on the emitter's handle. The emitter's StateChanged and
 * Disposed events call back into OnStop and raise EventTriggered. The Stopped port's Active flag
 * is shared state: false means the block is playing, and Run, OnStop and both handlers branch on
 * it.
 */
namespace Ixtarex.Engine
{
	using System;
	using System.Runtime.CompilerServices;
	using Ixtarex.Sequences;

	/// <summary>
	/// Plays a sound through a SoundEmitter or a 3D position in the level.
	/// </summary>
	[SequenceBlock("Play Sound", "Action")]
	public class PlaySoundBlock : ActionBlock
	{
		protected Ixtarex.Sequences.Connection inConnection;

		protected Ixtarex.Sequences.Connection outConnection;

		protected Ixtarex.Sequences.Connection stoppedConnection;
		protected Ixtarex.Sequences.Connection gameObjectConnection;
		protected Ixtarex.Sequences.Connection positionConnection;

		protected SequenceProperty<string> labelProperty = null;

		protected Ixtarex.Sequences.Connection emitterConnection;

		/// <summary>
		/// The emitter being played. It stays null until Run picks one, and is cleared by
		/// Init(context) and on disposal.
		/// </summary>
		SoundEmitter emitter;

		public event EventTriggeredEventHandler EventTriggered;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public PlaySoundBlock()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void Init()
		{
			this.EventTriggered = delegate { };
			inConnection = AddControlPort(ControlType.In, new Ixtarex.Sequences.Connection("In"));
			outConnection = AddControlPort(ControlType.Out, new Ixtarex.Sequences.Connection("Out"));
			stoppedConnection = AddDataPort(SequencePropertyType.Output, new Ixtarex.Sequences.Connection("Stopped"), true);
			gameObjectConnection = AddDataPort(SequencePropertyType.Input, new Ixtarex.Sequences.Connection("GameObject"));
			positionConnection = AddDataPort(SequencePropertyType.Input, new Ixtarex.Sequences.Connection("Position"));
			emitterConnection = AddDataPort(SequencePropertyType.Input, new Ixtarex.Sequences.Connection("Emitter"));
			AddDataPort(SequencePropertyType.Input, labelProperty = new SequenceProperty<string>("Label"), "Label");
			base.Init();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void Init(IScriptContext context)
		{
			// Clearing the emitter makes the first Run in each context choose an emitter again.
			this.emitter = null;
			base.Init(context);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void OnStop(IScriptContext context)
		{
			// Reset the connections to their default state so the block can run again
			// after the sequence is stopped.
			if (stoppedConnection.Active == false)
			{
				this.labelProperty.SetValue(null);
				outConnection.SetValue(null);
				stoppedConnection.Active = true;

				this.stoppedConnection.SetValue(true);
			}

			// Handlers are detached even when the block was already idle, so a stopped emitter no
			// longer calls back.
			UnregisterFromEmitter();
			base.OnStop(context);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void Run(Ixtarex.Sequences.Connection input, IScriptContext context, RunResult result)
		{
			// When the Stopped value cannot be read it defaults to true, so the emitter gets
			// Restart false.
			var stopped = stoppedConnection.Read<bool>(input, context, true);
			var switchEmitter = false;

			if (this.emitter == null)
			{
				// A new emitter is loaded from the Label only when the flow is active and nothing
				// feeds the Emitter port. Otherwise the Emitter port is read, and a null result
				// leaves the block without an emitter.
				if (input.ActiveFlag && emitterConnection.IsConnected == false)
				{
					if (this.emitter == null)
					{
						this.emitter = new SoundEmitter();
						this.emitter.LoadEvent(labelProperty.Evaluate());
						switchEmitter = true;
					}
				}
				else
				{
					var newEmitter = emitterConnection.Read<SoundEmitter>(input, context);

					if (newEmitter != null)
					{
						var block = newEmitter.SequenceBlock;

						// If another block owns the supplied emitter, it is stopped through that
						// block's OnStop, which also resets that block's ports. An emitter with no
						// owner is stopped directly.
						if (block != this)
						{
							if (block != null)
							{
								block.OnStop(context);
							}
							else
							{
								newEmitter.Stop(0);
							}
						}

						this.emitter = newEmitter;
						switchEmitter = true;
					}
				}
			}

			if (this.emitter == null)
			{
				return;
			}

			var position = this.positionConnection.Read<Vector3>(input, context);
			var gameObject = this.gameObjectConnection.Read<GameObject>(input, context, null);

			if (switchEmitter)
			{
				// Ownership is claimed only when the emitter was just chosen, so a later Run does
				// not reassign it.
				this.emitter.SequenceBlock = this;
			}

			this.emitter.GameObject = gameObject;

			if (position != this.emitter.Position)
			{
				this.emitter.Position = position;
			}

			this.emitter.Restart = !stopped;

			// With an inactive flow and an emitter already held, only the emitter's properties are
			// refreshed and nothing is played again.
			if (!input.ActiveFlag && !switchEmitter)
			{
				// Flow is inactive, do not play the sound again
				if (stopped)
				{
					// The sound is stopped so keep deactivating the block until the sound is playing again
					// or gets disposed
					if (stoppedConnection.Active == false)
					{
						labelProperty.SetValue(null);
						outConnection.SetValue(null);
						stoppedConnection.SetValue(true);
					}

					stoppedConnection.Active = true;
				}

				return;
			}

			// Marks the block as playing. OnStop and Emitter_Disposed read this flag to decide
			// whether to reset the ports.
			stoppedConnection.Active = false;

			var playState = this.emitter.Play();

			if (playState != SoundEmitter.RunState.Failed)
			{
				result.Wait(this.emitter.WaitHandle);
			}

			// Removing before adding keeps exactly one subscription across repeated runs. The same
			// applies to Disposed below.
			this.emitter.StateChanged -= Emitter_StateChanged;
			this.emitter.StateChanged += Emitter_StateChanged;

			result.SetProperties(this.labelProperty, new PropertyValue(this.emitter.Label));
			outConnection.SetValue(this.emitter.Label);
			stoppedConnection.SetValue(false);

			this.emitter.Disposed -= Emitter_Disposed;
			this.emitter.Disposed += Emitter_Disposed;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void Emitter_Disposed(SoundEmitter emitter)
		{
			// Probably the sound emitter was removed from the level, and at the next run step we
			// might want to replace it with another emitter, since this type of blocks usually
			// creates a new emitter when there's none provided.
			UnregisterFromEmitter();
			this.emitter = null;

			if (stoppedConnection.Active == false)
			{
				// A playing block gets a full stop with no context. An idle block only has Stopped
				// set again.
				OnStop(null);
			}
			else
			{
				stoppedConnection.SetValue(true);
			}

			// Init assigns an empty delegate, so this call works with no subscribers.
			EventTriggered(this, new EventTriggeredEventArgs
			{
				Label = "emitter_disposed",
				Position = positionConnection.Read<Vector3>(context: null)
			});
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void Emitter_StateChanged(object sender, SoundEmitter.SoundEmitterStateChangeEventArgs e)
		{
			if (e.isStopping)
			{
				OnStop(null);

				EventTriggered(this, new EventTriggeredEventArgs { Label = "sound_stopped", Position = positionConnection.Read<Vector3>(context: null) });
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void UnregisterFromEmitter()
		{
			if (this.emitter == null)
			{
				return;
			}

			emitter.StateChanged -= Emitter_StateChanged;
			emitter.Disposed -= Emitter_Disposed;
		}
	}
}
