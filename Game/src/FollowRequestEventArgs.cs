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
			get
			{
				return follower;
			}
			set
			{
				follower = value;
			}
		}

		private Ixtarex.Engine.GameObject followed;

		public Ixtarex.Engine.GameObject Followed
		{
			get
			{
				return followed;
			}
			set
			{
				followed = value;
			}
		}

		private int followedZoneId;
		private int followedProjectileId;

		/// <summary>
		/// The answer to a follow request: whether it was granted, who follows what. The followed
		/// object may be a zone (followedZoneId) or a projectile (followedProjectileId); -1 when not.
		/// </summary>
		public FollowRequestEventArgs(bool success, Ixtarex.Engine.GameObject followed, Ixtarex.Engine.GameObject follower, int followedZoneId, int followedProjectileId)
		{
			this.Success = success;
			this.followed = followed;
			this.follower = follower;
			this.followedZoneId = followedZoneId;
			this.followedProjectileId = followedProjectileId;
		}

		public int FollowedZoneId
		{
			get
			{
				return followedZoneId;
			}
		}

		public int FollowedProjectileId
		{
			get
			{
				return followedProjectileId;
			}
		}
	}
}
