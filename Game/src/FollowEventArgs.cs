/*
 * Event data for skill events that names a follower and what it follows.
 * FollowTravelDistanceEventArgs extends it with a travelled distance. The two objects can be
 * reassigned after construction, but the zone and projectile ids are set only by the four-argument
 * constructor.
 */
using Ixtarex.Aspects;

namespace Game
{
	internal class FollowEventArgs : SkillEventArgs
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
		/// Leaves both objects null and both ids at 0. The ids cannot be changed later because they
		/// have no setter.
		/// </summary>
		public FollowEventArgs()
		{
		}

		/// <summary>
		/// The followed object may be a character, a zone (followedZoneId) or a projectile
		/// (followedProjectileId); -1 when it is not one.
		/// </summary>
		public FollowEventArgs(Ixtarex.Engine.GameObject followed, Ixtarex.Engine.GameObject follower, int followedZoneId, int followedProjectileId)
		{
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
