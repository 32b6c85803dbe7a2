/*
 * A sequence action block that reads a SoundEmitter from its Emitter data port and stops it,
 * fading over the Fade property, which starts at 1.0.
 */
using System;
using Ixtarex.Sequences;

namespace Ixtarex.Engine
{
	[SequenceBlock("Stop Sound", "Action")]
	public class StopSoundBlock : ActionBlock
	{
		float fade = 1.0f;
		private Ixtarex.Sequences.Connection inConnection;
		private Ixtarex.Sequences.Connection outConnection;
		private Ixtarex.Sequences.Connection emitterConnection;

		public StopSoundBlock()
		{
		}

		public override void Init()
		{
			inConnection = AddControlPort(ControlType.In, new Ixtarex.Sequences.Connection("In"));
			outConnection = AddControlPort(ControlType.Out, new Ixtarex.Sequences.Connection("Out"));
			emitterConnection = AddDataPort(SequencePropertyType.Input, new Ixtarex.Sequences.Connection("Emitter"));
		}

		public override void Init(IScriptContext context)
		{
		}

		/// <summary>
		/// Stops the emitter on the Emitter port over Fade seconds; nothing happens without one.
		/// </summary>
		public override void Run(Ixtarex.Sequences.Connection input, IScriptContext context, RunResult result)
		{
			// A missing value, or one that is not a SoundEmitter, gives null, and the block then
			// does nothing.
			var emitter = emitterConnection.Value as SoundEmitter;
			if (emitter != null)
				emitter.Stop(fade);
		}

		[BlockProperty]
		public float Fade
		{
			set
			{
				// The value is stored unchecked and used on the next Run.
				fade = value;
			}
		}
	}
}
