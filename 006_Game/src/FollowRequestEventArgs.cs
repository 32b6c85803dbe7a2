using Game;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Util;

using System.Runtime.CompilerServices;

namespace Game
{
	/// <summary>
	/// Names both sides of a follow request. Follower and Followed sit alongside the Success
	/// inherited from the base.
	/// </summary>
	internal class FollowRequestEventArgs : MovementRequestEventArgs
	{
		private Ixtarex.Engine.GameObject follower;

		public Ixtarex.Engine.GameObject Follower
		{
			set
			{
			}
		}

		private Ixtarex.Engine.GameObject followed;

		public Ixtarex.Engine.GameObject Followed
		{
			set
			{
			}
		}
	}
}
