using System;
using Ixtarex.Sequences;

namespace Ixtarex.Engine
{
	/// <summary>
	/// Label stores the value before calling OnLabelChanged, so the hook always sees the new label.
	/// </summary>
	[SequenceBlock("Pop Sound Group Snapshot", "Action")]
	public class PopSoundGroupSnapshotBlock : ActionBlock
	{
		string label;
		private Connection inConnection;
		private Connection outConnection;
		private Connection labelConnection;

		public PopSoundGroupSnapshotBlock()
		{
		}

		public override void Run(Connection input, IScriptContext context, RunResult result)
		{
		}

		void OnLabelChanged()
		{
		}

		[BlockProperty]
		public string Label
		{
			set
			{
				label = value;
				OnLabelChanged();
			}
		}
	}
}
