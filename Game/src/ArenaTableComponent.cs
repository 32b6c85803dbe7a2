/*
 * Holds the arena table's data and answers questions about MOBA leagues and seasons. When the
 * table is refreshed, it reads the "mobaLeagues" and "mobaSeasons" arrays from the database,
 * numbers the leagues by position and keeps both lists in private fields. GetPVPRewardTier,
 * GetMobaLeagueIndex and getRewardSeasonDuration then read those fields, and each copes with a
 * list that is unset or empty by returning null or 0. Nested classes describe the rows: leagues
 * with point and rank thresholds and rewards, seasons with an end time, and guild and guild war
 * reward tables.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Game.Util;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Diagnostics;


namespace Game
{
	[Component("Meta/ArenaTable", false)]
	public class ArenaTableComponent : TableComponent, IFastAccess
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Debug("Arena")]
		public static void Cheat_GetArenaListClearReward()
		{
		}

		public Database ArenaDatabase
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return default(Database);
			}
		}

		public List<LevelData> ArenaList
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return default(List<LevelData>);
			}
		}

		public List<ArenaWinningStreakBonus> ArenaWinningStreakBonus
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return default(List<ArenaWinningStreakBonus>);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ArenaTableComponent()
		{
		}

		/// <summary>
		/// Reads its database (DatabasePath) as any table does.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnCreate()
		{
			// Nothing MOBA-related is loaded here; the league and season lists are filled only in
			// OnTableRefreshed.
			base.OnCreate();
		}

		/// <summary>
		/// The MOBA's leagues (numbered from 1, in their order) and seasons, as the database holds them.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnTableRefreshed()
		{
			// Reads the "mobaLeagues" array into a list in database order; the loop below then
			// overwrites each league's id from its position, so any id the rows held is replaced.
			List<LeagueInfo> leagues = DatabaseArrays.LoadArrayFromDB<List<LeagueInfo>, LeagueInfo>(Database, "mobaLeagues");
			// Example: three rows get ids 1, 2 and 3, and GetPVPRewardTier(0) then returns the
			// league whose id is 1.
			for (int i = 0; i < leagues.Count; ++i)
				leagues[i].id = i + 1;
			// The list is stored only after every id has been set, so the stored list holds
			// numbered leagues only.
			MobaLeagueDefinitions = leagues;
			// Seasons keep database order, which matters because getRewardSeasonDuration takes the
			// first season in list order that has not yet ended.
			MobaSeasonDefinitions = DatabaseArrays.LoadArrayFromDB<List<SeasonInfo>, SeasonInfo>(Database, "mobaSeasons");
		}

		/// <summary>
		/// The MOBA league (the PVP reward tier) at that index; the last one for an index beyond them, null
		/// without leagues.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public LeagueInfo GetPVPRewardTier(int index)
		{
			// A null list (nothing assigned yet) and an empty list both give null, so callers must
			// check the result.
			if (mobaLeagueDefinitions == null || mobaLeagueDefinitions.Count == 0)
				return null;
			// Clamps the index into 0..Count-1: with four leagues, -2 gives the first league and 9
			// gives the fourth, so no out-of-range index reaches the list.
			return mobaLeagueDefinitions[System.Math.Max(0, System.Math.Min(index, mobaLeagueDefinitions.Count - 1))];
		}

		/// <summary>
		/// The index of the MOBA league a score reaches: the last whose minimum points it has (0 below them
		/// all).
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public int GetMobaLeagueIndex(int score)
		{
			// Starts at 0, so a score below every minimum, or no leagues at all, still yields the
			// first index rather than -1.
			int index = 0;
			// The null check sits in the loop condition, so an unset list ends the loop at once
			// and the result stays 0.
			for (int i = 0; mobaLeagueDefinitions != null && i < mobaLeagueDefinitions.Count; ++i)
			{
				// Keeps the last match instead of stopping at the first. With minimums 0, 100 and
				// 300, a score of 150 passes 0 and 100 and returns 1, and a score of exactly 300
				// returns 2. If the minimums were not ascending, a later and lower minimum would
				// win.
				if (score >= mobaLeagueDefinitions[i].MinimumPoints)
					index = i;
			}
			return index;
		}

		/// <summary>
		/// The MOBA season being played: the first not ended yet, else the last one; null without seasons.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public SeasonInfo getRewardSeasonDuration()
		{
			// No seasons, or none assigned yet, gives null instead of reaching Find or the
			// last-element fallback.
			if (mobaSeasonDefinitions == null || mobaSeasonDefinitions.Count == 0)
				return null;
			// UtcNow keeps the local time zone out of the comparison with EndDate.
			double now = (DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds;
			// Find scans in list order and returns null when nothing matches, and the ?? turns
			// that into the last season. Example: with end times 100 and 200, a now of 150 gives
			// the second season; with a now of 250 both have ended and the second is still
			// returned. An EndDate equal to now counts as ended.
			return mobaSeasonDefinitions.Find(season => season.EndDate > now) ?? mobaSeasonDefinitions[mobaSeasonDefinitions.Count - 1];
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnDestroy()
		{
		}

		DatabaseLoader arenaDatabaseLoader;

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ArenaDatabaseTablesChanged(Database database)
		{
		}

		List<LevelData> _arenaList;

		List<ArenaWinningStreakBonus> _arenaWinningStreakBonus;

		private List<LeagueInfo> GuildwarLeagueDefinitions
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		private List<LeagueInfo> ArenaLeagueDefinitions
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		private List<LeagueInfo> MobaLeagueDefinitions
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				// Stores the list reference itself; GetPVPRewardTier and GetMobaLeagueIndex read
				// the field directly, not through this write-only property.
				mobaLeagueDefinitions = value;
			}
		}

		private List<SeasonInfo> ArenaSeasonDefinitions
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		private List<SeasonInfo> MobaSeasonDefinitions
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				// Stores the reference that getRewardSeasonDuration reads.
				mobaSeasonDefinitions = value;
			}
		}

		private List<ArenaGuildRewardInfo> ArenaGuildRewardDefinitions
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		private List<GuildwarLeagueInfo> GWGuildRewardDefinitions
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		private List<GWMissionBonusInfo> GWMissionBonusDefinitions
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		List<LeagueInfo> guildwarLeagueDefinitions;

		/// <summary>
		/// Returned as is by Leagues, so a caller gets this very list object and not a copy.
		/// </summary>
		List<LeagueInfo> arenaLeagueDefinitions;

		/// <summary>
		/// The arena's leagues, in the order of their definitions.
		/// </summary>
		public List<LeagueInfo> Leagues { get { return arenaLeagueDefinitions; } }

		/// <summary>
		/// Null until OnTableRefreshed assigns it; every reader checks for null before use.
		/// </summary>
		List<LeagueInfo> mobaLeagueDefinitions;

		List<SeasonInfo> arenaSeasonDefinitions;

		/// <summary>
		/// Null until OnTableRefreshed assigns it; getRewardSeasonDuration checks for null and for
		/// an empty list first.
		/// </summary>
		List<SeasonInfo> mobaSeasonDefinitions;

		List<ArenaGuildRewardInfo> arenaGuildRewardDefinitions;

		List<GuildwarLeagueInfo> gwGuildRewardDefinitions;

		List<GWMissionBonusInfo> gwMissionBonusDefinitions;

		public class ArenaListClear
		{
			public string LootTableName;

			[MethodImpl(MethodImplOptions.NoInlining)]
			public ArenaListClear()
			{
			}
		}

		/// <summary>
		/// One league row; for MOBA leagues, OnTableRefreshed sets id from the row's position, and
		/// GetMobaLeagueIndex tests scores against MinimumPoints.
		/// </summary>
		public class LeagueInfo
		{
			/// <summary>
			/// A score equal to this value already reaches the league, since GetMobaLeagueIndex
			/// compares with &gt;=.
			/// </summary>
			public int MinimumPoints
			{
				get
				{
					return minimumPoints;
				}
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
					minimumPoints = value;
				}
			}

			public int MinimumRank
			{
				get
				{
					return minimumRank;
				}
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
					minimumRank = value;
				}
			}

			public int CurrencyWon
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
				}
			}

			public string StringLeagueName
			{
				get
				{
					return stringLeagueName;
				}
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
					stringLeagueName = value;
				}
			}

			public string LeagueImagePath
			{
				get
				{
					return leagueImagePath;
				}
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
					leagueImagePath = value;
				}
			}

			public List<LevelRewardData> Rewards
			{
				get
				{
					return rewards;
				}
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
					rewards = value;
				}
			}

			/// <summary>
			/// The league's number (its name's string id is "arena_league_" and this number).
			/// </summary>
			public int id;

			/// <summary>
			/// The last rank of the league; int.MaxValue when it has no last rank.
			/// </summary>
			public int rankTo;

			[MethodImpl(MethodImplOptions.NoInlining)]
			public LeagueInfo()
			{
			}

			int minimumPoints;

			int minimumRank;

			int currencyWon;

			string stringLeagueName;

			string leagueImagePath;

			List<LevelRewardData> rewards;
		}

		public class ArenaGuildRewardInfo
		{
			public int MinimumRank
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
				}
			}

			public List<ArenaGuildReward> RewardTable
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
				}
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public ArenaGuildRewardInfo()
			{
			}

			int minimumRank;

			List<ArenaGuildReward> rewardTable;
		}

		public class GuildwarLeagueInfo
		{
			public string MinimumRank
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
				}
			}

			public List<GuildwarLeagueReward> RewardTable
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
				}
			}

			public int BaseReward
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
				}
			}

			public string StringLeagueName
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
				}
			}

			public string LeagueImagePath
			{
				get
				{
					return leagueImagePath;
				}
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
					leagueImagePath = value;
				}
			}

			/// <summary>
			/// The first rank of the league.
			/// </summary>
			public int RankFrom { get; set; }

			/// <summary>
			/// The lowest share of the ranking (percent) that stays in the league.
			/// </summary>
			public float MinimumPercent { get; set; }

			/// <summary>
			/// The rewards the league gives each day.
			/// </summary>
			public List<LevelRewardData> DailyRewards { get; set; }

			[MethodImpl(MethodImplOptions.NoInlining)]
			public GuildwarLeagueInfo()
			{
			}

			string minimumRank;

			List<GuildwarLeagueReward> rewardTable;

			int baseReward;

			string stringLeagueName;

			string leagueImagePath;
		}

		public class GWMissionBonusInfo
		{
			public int GroupIndex
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
				}
			}

			public int BonusReward
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
				}
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public GWMissionBonusInfo()
			{
			}

			int groupIndex;

			int bonusReward;
		}

		public class GuildwarLeagueReward
		{
			public string RewardDisplayType
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
				}
			}

			public int RewardDisplayAmountMin
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
				}
			}

			public int RewardDisplayAmountMax
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
				}
			}

			public List<GuildwarLeagueRewardDetail> RewardTable
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
				}
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public GuildwarLeagueReward()
			{
			}

			string rewardDisplayType;

			int rewardDisplayAmountMin;

			int rewardDisplayAmountMax;

			List<GuildwarLeagueRewardDetail> rewardTable;
		}

		public class GuildwarLeagueRewardDetail
		{
			public int BenchSize
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
				}
			}

			public int ClanReward
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
				}
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public GuildwarLeagueRewardDetail()
			{
			}

			int benchSize;

			int clanReward;
		}

		public class ArenaGuildReward
		{
			public string RewardDisplayType
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
				}
			}

			public int RewardDisplayAmountMin
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
				}
			}

			public int RewardDisplayAmountMax
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
				}
			}

			public List<ArenaGuildRewardAdditional> RewardTable
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
				}
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public ArenaGuildReward()
			{
			}

			string rewardDisplayType;

			int rewardDisplayAmountMin;

			int rewardDisplayAmountMax;

			List<ArenaGuildRewardAdditional> rewardTable;
		}

		public class ArenaGuildRewardAdditional
		{
			public int PlayerRankByTrophyInGuild
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
				}
			}

			public List<LootTableData> PlayerReward
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
				}
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public ArenaGuildRewardAdditional()
			{
			}

			int playerRankByTrophyInGuild;

			List<LootTableData> playerReward;
		}

		public class AdditionalRewardInfo
		{
			public int Index
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
				}
			}

			public List<LevelRewardData> AdditionalReward
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
				}
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public AdditionalRewardInfo()
			{
			}

			int index;

			List<LevelRewardData> additionalReward;
		}

		/// <summary>
		/// One season row; getRewardSeasonDuration compares EndDate with the current time using a
		/// strict greater-than.
		/// </summary>
		public class SeasonInfo
		{
			public List<AdditionalRewardInfo> AdditionalRewards
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
				}
			}

			/// <summary>
			/// When the season ends, in seconds since 1970-01-01 UTC.
			/// </summary>
			public double EndDate { get; set; }

			[MethodImpl(MethodImplOptions.NoInlining)]
			public SeasonInfo()
			{
			}

			List<AdditionalRewardInfo> additionalRewards;
		}

		public CurrencyCost RefreshCurrencyCost
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return default(CurrencyCost);
			}
		}

		public double RefreshTimer
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public int K_Rating
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		CurrencyCost _refreshCurrencyCost;

		double refreshTimer;

		int kRating;

		/// <summary>
		/// Implemented explicitly, so it can be called only through an IFastAccess reference, not
		/// on an ArenaTableComponent variable.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
		}

		/// <summary>
		/// Static, so one map is shared by every instance of the component.
		/// </summary>
		static Dictionary<FastTokenKey, int> __FastAccessMap;
	}
}
