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
			get { return frames; }
		}

		/// <summary>
		/// The tags, each with the frame it was put at.
		/// </summary>
		public IEnumerable<Tuple<string, int>> Tags
		{
			get { return tags; }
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
			frames = new List<CommanderComponent.Frame>();
			tags = new List<Tuple<string, int>>();
		}

		/// <summary>
		/// Creates a Replay object from a stream containing the data
		/// </summary>
		/// <param name="replaySteam">Replay stream</param>
		public Replay(BitStream replaySteam) 
			: this()
		{
			Deserialize(replaySteam);
		}

		/// <summary>
		/// Adds a frame to the replay
		/// </summary>
		public void AddFrame(CommanderComponent.Frame frame)
		{
			// The synchronization's initialization frame starts the replay; the others follow it.
			if (frame is SynchronizationComponent.InitializationFrame)
				InitializationFrame = frame;
			else
				frames.Add(frame);
		}

		/// <summary>
		/// Tags are held as (name, frame id) pairs in a list, so one name may appear at several
		/// frames.
		/// </summary>
		public void AddTag(string tag, int frameId)
		{
			tags.Add(Tuple.Create(tag, frameId));
		}
						
		/// <summary>
		/// In charge of deserializing a stream into a Replay object
		/// </summary>
		void Deserialize(BitStream stream)
		{
			// The version, the initialization frame behind a bit that tells whether there is one,
			// the frames, then the tags.
			int version = stream.ReadInt();
			if (version != version_02)
				throw new BitStream.BitStreamException("Unknown replay version " + version + ".");
			if (stream.ReadBool())
				InitializationFrame = stream.Read<SynchronizationComponent.InitializationFrame>();
			frames.AddRange(stream.Read<List<CommanderComponent.Frame>>());
			int tagCount = stream.ReadInt();
			for (int i = 0; i < tagCount; i++)
			{
				string tag = stream.Read<string>();
				AddTag(tag, stream.ReadInt());
			}
		}

		/// <summary>
		/// Writes the replay as Deserialize reads it.
		/// </summary>
		internal void Serialize(BitStream stream)
		{
			stream.Write(version_02);
			stream.WriteBool(InitializationFrame != null);
			if (InitializationFrame != null)
				stream.Write(InitializationFrame, typeof(SynchronizationComponent.InitializationFrame));
			stream.Write(frames, typeof(List<CommanderComponent.Frame>));
			stream.Write(tags.Count);
			foreach (var tag in tags)
			{
				stream.Write(tag.Item1);
				stream.Write(tag.Item2);
			}
		}
	}
}
