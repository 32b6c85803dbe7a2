/*
 * A leaderboard event with no members of its own, so all its state is inherited.
 */
using System.Runtime.CompilerServices;
using Ixtarex.Collections;
using Ixtarex.Engine;
using Ixtarex.Logs;
using Ixtarex.OnlinePlatform;
using Ixtarex.Templates;

namespace Game
{
	public class TimeLimitedMobaEvent : TimeLimitedLeaderboardEvent
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public TimeLimitedMobaEvent()
		{
		}
	}
}
