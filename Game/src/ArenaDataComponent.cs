using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// The player's arena state on the game definition: whether the player waits in a MOBA
	/// matchmaking group (and the group queue's timeout), and the last arena rank the player was
	/// given here.
	/// </summary>
	[Component("Meta/ArenaData", false)]
	public class ArenaDataComponent : Component
	{
		/// <summary>
		/// True while the player waits in a matchmaking group.
		/// </summary>
		public bool IsInMobaMatchmaking { get; private set; }

		/// <summary>
		/// The group queue's timeout in seconds (0 for none).
		/// </summary>
		public int GroupQueueTimeout { get; private set; }

		/// <summary>
		/// The last arena rank the player was given, with its rewards; null before the first.
		/// </summary>
		public ArenaRankBox LastLocalArenaRank { get; set; }

		/// <summary>
		/// The player joins (true) or leaves (false) a matchmaking group, with the queue's timeout.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetGroupJoinState(bool inGroup, int timeout = 0)
		{
			IsInMobaMatchmaking = inGroup;
			GroupQueueTimeout = inGroup ? timeout : 0;
		}

		/// <summary>
		/// The last arena rank the player was given (an empty one before the first).
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ArenaRankBox GetLastLocalArenaRank()
		{
			return LastLocalArenaRank ?? new ArenaRankBox();
		}
	}

	/// <summary>
	/// An arena rank the player was given, with the ids of the rewards that came with it.
	/// </summary>
	public class ArenaRankBox
	{
		public List<string> Rewards;

		/// <summary>
		/// Whether the rank came with any reward.
		/// </summary>
		public bool ContainsReward()
		{
			return Rewards != null && Rewards.Count != 0;
		}
	}
}
