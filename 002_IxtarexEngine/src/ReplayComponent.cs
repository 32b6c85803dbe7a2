using Ixtarex.Collections;
using System;
using System.Linq;

using Ixtarex.Logs;
using Ixtarex.Sequences;

namespace Ixtarex.Engine
{
    /// <summary>
    /// Stays active in headless mode; LevelReplayComponent inherits this behaviour under its own
    /// component name.
    /// </summary>
    [Component("Replay", true)]
    [KeepInHeadlessMode(true)]
    [Ixtarex.Aspects.OptInFeature("Replay")]
	public class ReplayComponent : Component
	{
		/// <summary>
		/// Signature of the events which get notified when the replay is completed or started
		/// </summary>
		/// <param name="sender">Object sending the event</param>
		public delegate void ReplayEvent(object sender);

		/// <summary>
		/// Which mode the replay is running the game in
		/// </summary>
		public enum ReplayModeType
		{
			/// <summary>
			/// There are only two modes and no idle value, so every ReplayComponent is always
			/// either recording or playing.
			/// </summary>
			Record,
			Play,				
		}
		
		/// <summary>
		/// Replay mode being used
		/// </summary>
		public ReplayModeType ReplayMode
		{
			// Only the component itself can switch modes; callers read the mode but cannot set it.
			private set;
			// NoInlining keeps every read of the mode a real method call.
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get;
		}
		
		private Replay currentReplay;
		
		/// <summary>
		/// Held apart from currentReplay, so the component can hold two Replay objects at once.
		/// </summary>
		private Replay replayToPlay;
		
		/// <summary>
		/// Event which notifies when the replay starts
		/// </summary>
		public event ReplayEvent OnReplayStarted;
		
		/// <summary>
		/// Event which notifies when the replay is completed
		/// </summary>
		public event ReplayEvent OnReplayCompleted;
		
		/// <summary>
		/// Initializes the component
		/// </summary>
		public override void OnStart()
		{
		}
		
		/// <summary>
		/// Callback invoked when the scene is loaded
		/// </summary>
		private void Scene_LoadedScene(object sender, EventArgs e)
		{
		}
				
		/// <summary>
		/// Releases all resources used by this instance.
		/// </summary>
		public override void OnStop()
		{
		}
		
		/// <summary>
		/// Notification recieved from Commander, notifying a new frame was executed
		/// </summary>
		private void Commander_FrameExecuted(object sender, CommanderComponent.Frame frame)
		{
		}


        /// <summary>
        /// Invoke per frame
        /// </summary>
        public override void OnUpdate()
		{
		}		

		
		/// <summary>
		/// Save the current recorded replay to a given file
		/// </summary>
		public void SaveReplayToFile(string path)
		{
		}
		
		/// <summary>
		/// Load a given replay and start playing it
		/// </summary>
		public void LoadReplay(Replay replay)
		{
		}

        private void InitReplay(Replay replay)
        {
        }

		/// <summary>
		/// Adds a tag at the frame of the current replay playing
		/// </summary>
        public void AddTagAtCurrentFrame( string tag )
        {

        }

    }
}
