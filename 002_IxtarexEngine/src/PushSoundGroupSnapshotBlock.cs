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
		private Connection inConnection;
		private Connection outConnection;
		private Connection labelConnection;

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

		[MethodImpl(MethodImplOptions.NoInlining)]
		public PushSoundGroupSnapshotBlock()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void Run(Connection input, IScriptContext context, RunResult result)
		{
			if (Level.Current == null)
			{
				// Throws rather than skipping, so the sequence fails when no level is loaded.
				throw new Exception(this.Name + " is supported only when running in a level. Make sure you run this on a GameObject in the scene or a child of it.");
			}
			// Reads the connection, not the field, so a wired input takes precedence over the
			// Label property.
			var label = labelConnection.Read<string>(input, context);
			Level.Current.SoundSnapshotsManager.Push(label);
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
