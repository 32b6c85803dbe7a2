using System;
using Ixtarex.Sequences;

namespace Ixtarex.Engine
{
	[SequenceBlock("Stop Sound", "Action")]
	public class StopSoundBlock : ActionBlock
	{
		/// <summary>
		/// Fade stays 1 until set, and the setter stores any value without range checks.
		/// </summary>
		float fade = 1.0f;
		private Connection inConnection;
		private Connection outConnection;
		private Connection emitterConnection;

		public StopSoundBlock()
		{
		}

		public override void Init()
		{
		}

		public override void Init(IScriptContext context)
		{
		}

		public override void Run(Connection input, IScriptContext context, RunResult result)
		{
		}

		[BlockProperty]
		public float Fade
		{
			set
			{
				fade = value;
			}
		}
	}
}
