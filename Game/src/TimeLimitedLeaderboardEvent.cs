/*
 * A time-limited leaderboard event that adds an int reward-collection time to its base. The arena
 * and Moba events build on it without adding members.
 */
using System.Runtime.CompilerServices;
using Ixtarex.Collections;
using Ixtarex.Engine;
using Ixtarex.Logs;
using Ixtarex.OnlinePlatform;
using Ixtarex.Templates;

namespace Game
{
	public class TimeLimitedLeaderboardEvent : GameTimeLimitedEvent
	{
		private int timeToCollectReward;

		public int TimeToCollectReward
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public TimeLimitedLeaderboardEvent()
		{
		}
	}
}
