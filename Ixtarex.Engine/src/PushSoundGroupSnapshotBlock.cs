namespace Ixtarex.Engine
{
	using System;
	using System.Runtime.CompilerServices;
	using Ixtarex.Sequences;

	/// <summary>
	/// Push the volume state of sound groups for the current Level.
	/// </summary>
	[SequenceBlock("Push Sound Group Snapshot", "Action")]
	public class PushSoundGroupSnapshotBlock : ActionBlock
	{
		private string label;
		private Ixtarex.Sequences.Connection inConnection;
		private Ixtarex.Sequences.Connection outConnection;
		private Ixtarex.Sequences.Connection labelConnection;

		[BlockProperty]
		public string Label
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				label = value;
				OnLabelChanged();
			}
		}

		/// <summary>
		/// The ports are made with the block, as a loaded block's Label is set before the block is
		/// added (and initialized).
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public PushSoundGroupSnapshotBlock()
		{
			inConnection = AddControlPort(ControlType.In, new Ixtarex.Sequences.Connection("In"));
			outConnection = AddControlPort(ControlType.Out, new Ixtarex.Sequences.Connection("Out"));
			labelConnection = AddDataPort(SequencePropertyType.Input, new Ixtarex.Sequences.Connection("Label"), label);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void Run(Ixtarex.Sequences.Connection input, IScriptContext context, RunResult result)
		{
			if (GameApplication.Instance.World == null)
			{
				// Throws rather than skipping, so the sequence fails when no level is loaded.
				throw new Exception(this.Name + " is supported only when running in a level. Make sure you run this on a GameObject in the scene or a child of it.");
			}
			// Reads the connection, not the field, so a wired input takes precedence over the
			// Label property.
			var label = labelConnection.Read<string>(input, context);
			VoxManager.PushGroupSnapshot(label);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnLabelChanged()
		{
			// The property is copied into the connection only while nothing is wired to it.
			if (labelConnection.IsConnected == false)
			{
				labelConnection.SetValue(this.label);
			}
		}
	}
}
