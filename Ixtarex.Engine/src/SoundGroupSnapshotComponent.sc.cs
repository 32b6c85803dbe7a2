using Ixtarex.Util;

namespace Ixtarex.Engine
{
	/// <summary>
	/// Sound group snapshot
	/// </summary>
	[Component( "Audio/Sound Group Snapshot", false )]
	public class SoundGroupSnapshotComponent : Component
	{
		/// <summary>
		/// Snapshot
		/// </summary>
		public string Snapshot { set { snapshot = value; } }

		/// <summary>
		/// Pop on stop
		/// </summary>
		public bool PopOnStop { set { popOnStop = value; } }

		/// <summary>
		/// On start
		/// </summary>
		public override void OnStart()
		{
			// Every start pushes one snapshot.
			VoxManager.PushGroupSnapshot( snapshot );
		}

		/// <summary>
		/// On stop
		/// </summary>
		public override void OnStop()
		{
			// With PopOnStop false, the pushed snapshot stays after stop.
			if( popOnStop )
				VoxManager.PopGroupSnapshot( snapshot );
		}

		string snapshot;
		bool popOnStop;
	}
}
