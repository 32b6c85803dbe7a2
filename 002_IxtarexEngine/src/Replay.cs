using System;
using System.Collections.Generic;
using System.IO.Compression;
using System.Linq;

using Ixtarex.Collections;
using Ixtarex.Logs;

namespace Ixtarex.Engine
{
	/// <summary>
	/// A Replay contains all the frames, each one associated with a certain level, and the initialization frame
	/// </summary>
	public class Replay
	{
		/// <summary>
		/// Version 02 of the replay file format
		/// </summary>
		public const int version_02 = -2;

		/// <summary>
		/// List of recorded frames
		/// </summary>
		readonly List<CommanderComponent.Frame> frames;
		
		/// <summary>
		/// The frame which initializes the recorded game
		/// </summary>
		public CommanderComponent.Frame InitializationFrame
		{
			// The setter is private, so only Replay itself can replace the initialization frame.
			private set;
			// NoInlining keeps every read of the initialization frame a real method call.
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get;
		}
		
		/// <summary>
		/// Returns an enumerable containing all the frames save in the replay object
		/// </summary>
		public IEnumerable<CommanderComponent.Frame> Frames
		{
			get;
		}

		/// <summary>
		/// The tags of the gameplay
		/// </summary>
		readonly List<Tuple<string, int>> tags;

		/// <summary>
		/// Initializes a new instance of the Replay class
		/// </summary>
		public Replay()
		{
		}

		/// <summary>
		/// Creates a Replay object from a stream containing the data
		/// </summary>
		/// <param name="replaySteam">Replay stream</param>
		public Replay(BitStream replaySteam) 
		{
		}

		/// <summary>
		/// Adds a frame to the replay
		/// </summary>
		public void AddFrame(CommanderComponent.Frame frame)
		{

		}

		/// <summary>
		/// Tags are held as (name, frame id) pairs in a list, so one name may appear at several
		/// frames.
		/// </summary>
		public void AddTag(string tag, int frameId)
		{
		}
						
		/// <summary>
		/// In charge of deserializing a stream into a Replay object
		/// </summary>
		void Deserialize(BitStream stream)
		{
		}
	}
}
