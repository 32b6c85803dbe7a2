/*
 * Follow event data that also carries how far the follower has moved, settable after construction.
 */
using Ixtarex.Aspects;

namespace Game
{
	internal class FollowTravelDistanceEventArgs : FollowEventArgs
	{
		private float distanceTraveled;

		public float DistanceTraveled
		{
			get
			{
				return distanceTraveled;
			}
			set
			{
				distanceTraveled = value;
			}
		}
	}
}
