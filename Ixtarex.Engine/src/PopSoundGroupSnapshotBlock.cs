/*
 * A sequence action block with In and Out control ports that pops the sound group snapshot named
 * by its Label data port.
 */
using System;
using Ixtarex.Sequences;

namespace Ixtarex.Engine
{
	[SequenceBlock("Pop Sound Group Snapshot", "Action")]
	public class PopSoundGroupSnapshotBlock : ActionBlock
	{
		string label;
		private Ixtarex.Sequences.Connection inConnection;
		private Ixtarex.Sequences.Connection outConnection;
		private Ixtarex.Sequences.Connection labelConnection;

		public PopSoundGroupSnapshotBlock()
		{
		}

		public override void Init()
		{
			inConnection = AddControlPort(ControlType.In, new Ixtarex.Sequences.Connection("In"));
			outConnection = AddControlPort(ControlType.Out, new Ixtarex.Sequences.Connection("Out"));
			// The Label port starts with whatever the label field holds when Init runs.
			labelConnection = AddDataPort(SequencePropertyType.Input, new Ixtarex.Sequences.Connection("Label"), label);
		}

		/// <summary>
		/// Pops the snapshot named on the Label port.
		/// </summary>
		public override void Run(Ixtarex.Sequences.Connection input, IScriptContext context, RunResult result)
		{
			// A port value that is not a string reaches PopGroupSnapshot as null.
			VoxManager.PopGroupSnapshot(labelConnection.Value as string);
		}

		/// <summary>
		/// Only an unconnected port takes the new label, so a wired value wins; before Init the
		/// port is null and nothing is copied.
		/// </summary>
		void OnLabelChanged()
		{
			if (labelConnection != null && labelConnection.Connected == false)
			{
				labelConnection.SetValue(this.label);
			}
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
