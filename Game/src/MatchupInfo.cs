namespace Game
{
	using System;
	using System.Collections.Generic;

	using Newtonsoft.Json;
	using Game.Util;
	using System.Runtime.CompilerServices;

	public class MatchupInfo
	{
		/// <summary>
		/// A const is copied into every assembly that references it at compile time. Changing it
		/// requires rebuilding those assemblies.
		/// </summary>
		public const string MATCHMAKING_DEV_VERSION = "v1";

		/// <summary>
		/// Excluded from JSON. If it points to the owning GuildwarInfo, serializing
		/// GuildwarInfo.MatchupInfo would otherwise loop back through this reference.
		/// </summary>
		[JsonIgnore]
		public GuildwarInfo info;

		public string MatchupClanId;

		public DateTime MatchupStartDate;
		public DateTime MatchupEndDate;

		public List<OpponentMatchupInfo> OpponentDefBench;
		public List<string> OppLeftClan;

		public List<string> OffBench;

		public int MatchupId = 0; // seasonId + orderId

		/// <summary>
		/// Two rounds, matching the paired 1/2 fields in OpponentMatchupInfo and BattleLog.
		/// </summary>
		public const int NB_ROUND = 2;

		public int OpponentSeasonBenchSize;

		// Cached score to display (after accounting both side's bazooka)
		public int WinScore;
		public int LoseScore;
		public MatchupLog CurrentLog;

		// Opponent clan's HP required to win the war (/100 for percentage)
		public float DefeatThreshold;
		public bool VictoryTriggered;

		// Denormalized/cached clan data for better performance
		// Used by Leaderboards to quickly fetch participating clans in a war
		public string AttGuild;
		public string AttGuildTag;
		public string DefGuild;
		public string DefGuildTag;

		public int EndMissionBaseReward;

		/// <summary>
		/// Get-only auto property, so it can only be assigned in a constructor.
		/// </summary>
		[JsonIgnore]
		public PlayerProfileComponent profile { [MethodImpl(MethodImplOptions.NoInlining)] get; }

		public const float BASE_DEFEATED_THRESHOLD = 0.3f; //30%

		public const float DEDUCTED_HP = 0.3f; //0.3
		public const float MIN_DEDUCTED_HP = 0.1f; //percentage HP hard limit; mission will end if attack reduces target to this HP

		public const int PARTICIPATION_CONTRIBUTION = 0; //points for attacking at least once
		/// <summary>
		/// Winning both rounds gives 2 × 5 = 10 points. Participation adds 0.
		/// </summary>
		public const int CONTRIBUTION_BY_ROUND_WIN = 5; //per round won

		[MethodImpl(MethodImplOptions.NoInlining)]
		public MatchupInfo()
		{
		}
	}
}
