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
		/// Constructor of PlayModeChangedEventArgs class.
		/// </summary>
		/// <param name="previousPlayMode">The previous play mode.</param>
		/// <param name="playMode">The current play mode.</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public PlayModeChangedEventArgs(PlayMode previousPlayMode, PlayMode playMode)
		{
			// Only the constructor sets these in the shown code, so every handler of one change
			// sees the same previous and current pair.
			this.PreviousPlayMode = previousPlayMode;
			this.PlayMode = playMode;
		}

		/// <summary>
		/// The previous play mode.
		/// </summary>
		public Engine.PlayMode PreviousPlayMode { get; private set; }

		/// <summary>
		/// The current play mode.
		/// </summary>
		public Engine.PlayMode PlayMode { get; private set; }
	}
}
