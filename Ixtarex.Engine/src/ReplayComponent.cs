using Ixtarex.Collections;
using System;
using System.IO;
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

		private CommanderComponent commander;
		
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
			// A program started with a replay file plays it; any other records what its commander
			// runs.
			currentReplay = new Replay();
			commander = World.Commander;
			if (commander != null)
				commander.FrameExecuted += Commander_FrameExecuted;
			var file = GameApplication.Instance?.Args?.ReplayFile;
			ReplayMode = ReplayModeType.Record;
			if (!string.IsNullOrEmpty(file) && File.Exists(file))
			{
				var data = File.ReadAllBytes(file);
				var stream = new BitStream(new BitStream.BitStreamContext(World), BitStream.AccessMode.Read);
				var body = data.Skip(sizeof(int)).ToArray();
				stream.OpenStream(body, body.Length, BitConverter.ToInt32(data, 0) - body.Length * 8, BitStream.AccessMode.Read);
				LoadReplay(new Replay(stream));
			}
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
			if (commander != null)
				commander.FrameExecuted -= Commander_FrameExecuted;
			commander = null;
		}
		
		/// <summary>
		/// Notification recieved from Commander, notifying a new frame was executed
		/// </summary>
		private void Commander_FrameExecuted(object sender, CommanderComponent.Frame frame)
		{
			if (ReplayMode == ReplayModeType.Record)
			{
				currentReplay.AddFrame(frame);
			}
			else if (replayToPlay != null && frame == replayToPlay.Frames.LastOrDefault())
			{
				replayToPlay = null;
				OnReplayCompleted?.Invoke(this);
			}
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
			// The replay's length in bits, then its bytes.
			var stream = new BitStream(new BitStream.BitStreamContext(World));
			stream.OpenStream();
			currentReplay.Serialize(stream);
			using (var file = File.Create(path))
			{
				file.Write(BitConverter.GetBytes(stream.Length), 0, sizeof(int));
				var bytes = stream.ToByteArray();
				file.Write(bytes, 0, bytes.Length);
			}
		}
		
		/// <summary>
		/// Ends the recording: the frames executed from now on are not added to the replay
		/// </summary>
		public void StopRecording()
		{
			if (ReplayMode == ReplayModeType.Record && commander != null)
				commander.FrameExecuted -= Commander_FrameExecuted;
		}
		
		/// <summary>
		/// Load a given replay and start playing it
		/// </summary>
		public void LoadReplay(Replay replay)
		{
			replayToPlay = replay;
			ReplayMode = ReplayModeType.Play;
			InitReplay(replay);
		}

        private void InitReplay(Replay replay)
        {
			// The commander starts over and is given the replay's frames to run at their frame.
			commander = commander ?? World.Commander;
			commander.Reset();
			if (replay.InitializationFrame != null)
				commander.AddFrame(replay.InitializationFrame);
			foreach (var frame in replay.Frames)
				commander.AddFrame(frame);
			OnReplayStarted?.Invoke(this);
        }

		/// <summary>
		/// Adds a tag at the frame of the current replay playing
		/// </summary>
        public void AddTagAtCurrentFrame( string tag )
        {
			currentReplay.AddTag(tag, commander != null ? commander.FrameId : 0);
        }

    }
}
