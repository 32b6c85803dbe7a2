namespace Ixtarex.Engine
{
	using System;
	using System.Runtime.CompilerServices;

	/// <summary>
	/// Event arguments for OnPlayModeChanged events.
	/// </summary>
	public class PlayModeChangedEventArgs : EventArgs
	{
		/// <summary>
		/// For an object initializer, which sets PreviousPlayMode and PlayMode (World's OnPlayModeChanged).
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public PlayModeChangedEventArgs() : this(default(PlayMode), default(PlayMode))
		{
		}

		/// <summary>
		/// Constructor of PlayModeChangedEventArgs class.
		/// </summary>
		/// <param name="previousPlayMode">The previous play mode.</param>
		/// <param name="playMode">The current play mode.</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public PlayModeChangedEventArgs(PlayMode previousPlayMode, PlayMode playMode)
		{
			// The constructor, or World's object initializer, sets these; every handler of one
			// change sees the same previous and current pair.
			this.PreviousPlayMode = previousPlayMode;
			this.PlayMode = playMode;
		}

		/// <summary>
		/// The previous play mode.
		/// </summary>
		public Engine.PlayMode PreviousPlayMode { get; internal set; }

		/// <summary>
		/// The current play mode.
		/// </summary>
		public Engine.PlayMode PlayMode { get; internal set; }
	}
}
