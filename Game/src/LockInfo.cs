/*
 * Declares a lock flag and a same-room flag, each with a private write-only property.
 */
using System.Runtime.CompilerServices;

namespace Game
{
	public class LockInfo
	{
		private bool hasLock;
		private bool isSameRoom;

		private bool HasLock { [MethodImpl(MethodImplOptions.NoInlining)]set { } }

		private bool IsSameRoom { [MethodImpl(MethodImplOptions.NoInlining)]set { } }

		/// <summary>
		/// Callers may omit isSameRoom, which then passes false.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public LockInfo(bool hasLock, bool isSameRoom = false) { }
	}
}
