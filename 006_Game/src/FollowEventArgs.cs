using Ixtarex.Aspects;

namespace Game
{
	/// <summary>
	/// Has the same two objects as FollowRequestEventArgs, but no Success flag because it is not a
	/// request.
	/// </summary>
	internal class FollowEventArgs : SkillEventArgs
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
