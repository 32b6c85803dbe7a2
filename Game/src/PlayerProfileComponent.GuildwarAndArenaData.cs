/*
 * Holds the guild war and arena records that PlayerProfileComponent nests: opponents, guardian and
 * matchmaking data, leaderboard caching, and the response and event-argument types. Arena
 * opponents are built from a matcher's MatcherArenaItem. The ArenaOpponent and
 * ArenaRevengeOpponent constructors copy the item's federation id and then wrap the same item in a
 * new ArenaOpponentInfo, which copies the defence list, name, level, avatar, score and battle
 * rating. Several response classes derive from UserInterfaceRequestResponse and add their own
 * status enum.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.OnlinePlatform;
using Ixtarex.Templates;
using System;
using System.Collections.Generic;
namespace Game
{
	public partial class PlayerProfileComponent : MainProfileComponent, ISynchronizable, ICrmStandardDataProvider, IRequestResponseHandler, IFastAccess
	{
		public partial class GuildwarData
		{
			public bool IsNewMatchup
			{
				set
				{
				}
			}

			public int GuildRank
			{
				set
				{
				}
			}

			public int LBTotalEntries
			{
				set
				{
				}
			}

			public int BaseReward
			{
				set
				{
				}
			}
		}

		/// <summary>
		/// One opponent in a guild war matchup. FedId, Name, Level, Health, AttackState,
		/// BonusReward and Tier each keep what their setter stored in a matching private field, and
		/// their getters return it unchanged.
		/// </summary>
		public class GuildwarOpponent
		{
			private string m_FedId;

			private string m_Name;

			private GuildwarDefense m_Defense;

			private string m_Avatar;

			private int m_Level;

			private float m_Health;

			private bool m_HasLeftClan;

			private bool m_Attacked;

			private GuildwarInfo.AttackState m_AttackState;

			private int m_BonusReward;

			private GuildwarOpponentTier m_Tier;

			private List<string> m_Attackers;

			/// <summary>
			/// The opponent player's core info, as the server sends it: its id and whether it is an
			/// enemy of the player.
			/// </summary>
			public PlayerCoreInfo playerCoreInfo;

			/// <summary>
			/// A plain holder with public fields: id stays null and isEnemy stays false until
			/// something assigns them.
			/// </summary>
			public class PlayerCoreInfo
			{
				public string id;
				public bool isEnemy;
			}

			public string FedId
			{
				get { return m_FedId; }
				set { m_FedId = value; }
			}

			public string Name
			{
				get { return m_Name; }
				set { m_Name = value; }
			}

			public GuildwarDefense Defense
			{
				set
				{
				}
			}

			public string Avatar
			{
				set
				{
				}
			}

			public int Level
			{
				get { return m_Level; }
				set { m_Level = value; }
			}

			/// <summary>
			/// The value is stored as given, with no range check or clamping here, so a caller may
			/// store a negative health or one above any maximum and read it back unchanged.
			/// </summary>
			public float Health
			{
				get { return m_Health; }
				set { m_Health = value; }
			}

			public bool HasLeftClan
			{
				set
				{
				}
			}

			public bool Attacked
			{
				set
				{
				}
			}

			public bool CanBeAttacked
			{
				get;
			}

			/// <summary>
			/// Whether the opponent resigned from the matchup; the war map clears it while a war runs.
			/// </summary>
			public bool Resign { get; set; }

			/// <summary>
			/// The id of the player attacking the opponent now, null when none does.
			/// </summary>
			public string attackerId;

			/// <summary>
			/// Until it is assigned, m_AttackState holds the zero value of
			/// GuildwarInfo.AttackState.
			/// </summary>
			public GuildwarInfo.AttackState AttackState
			{
				get { return m_AttackState; }
				set { m_AttackState = value; }
			}

			public int BonusReward
			{
				get { return m_BonusReward; }
				set { m_BonusReward = value; }
			}

			/// <summary>
			/// Stored and returned as given; no check ties the tier to BonusReward or to any other
			/// field of this opponent.
			/// </summary>
			public GuildwarOpponentTier Tier
			{
				get { return m_Tier; }
				set { m_Tier = value; }
			}

			public List<string> Attackers
			{
				set
				{
				}
			}

			public bool HasValidDefense
			{
				get;
			}
		}

		/// <summary>
		/// A request response that adds a sub-status of its own to those of
		/// UserInterfaceRequestResponse, along with a list of LevelRewardData.
		/// </summary>
		public class CheckMatchupEndResponse : UserInterfaceRequestResponse
		{
			/// <summary>
			/// Success is the zero member, so a subStatus field that is never assigned reads as
			/// Success.
			/// </summary>
			public enum CheckMatchupEndResponseStatus
			{
				Success,
				Failure,
				StillActive,
				AlreadyGiven
			}

			private List<LevelRewardData> m_rewardList;

			private CheckMatchupEndResponseStatus subStatus;

			public List<LevelRewardData> rewardList
			{
				set
				{
				}
			}

			public CheckMatchupEndResponseStatus SubStatus
			{
				set
				{
				}
			}
		}

		/// <summary>
		/// Pairs a list of int levels, one per row, with a list of selected skill names held as
		/// strings.
		/// </summary>
		public class GuildWarGuardian
		{
			private List<int> m_LevelsPerRow;

			private List<string> m_SelectedSkills;

			public List<int> LevelsPerRow
			{
				set
				{
				}
			}

			public List<string> SelectedSkills
			{
				set
				{
				}
			}
		}

		public class SetGuardianSkillsResponse : UserInterfaceRequestResponse
		{
			/// <summary>
			/// Success is the zero member and the default of setGuardianSkillsStatus. LockedSkills
			/// and MultipleSkillsPerRow are the two statuses besides Success and Failure.
			/// </summary>
			public enum SetGuardianSkillsResponseStatus
			{
				Success,
				Failure,
				LockedSkills,
				MultipleSkillsPerRow
			}

			private SetGuardianSkillsResponseStatus setGuardianSkillsStatus;

			public SetGuardianSkillsResponseStatus SetGuardianSkillsStatus
			{
				set
				{
				}
			}
		}

		public class UpgradeGuardianResponse : UserInterfaceRequestResponse
		{
			/// <summary>
			/// As with the other status enums here, Success is the zero member, so an unassigned
			/// upgradeGuardianStatus field holds Success.
			/// </summary>
			public enum UpgradeGuardianResponseStatus
			{
				Success,
				Failure,
				MaxLevel,
				NotEnoughCurrency
			}

			private UpgradeGuardianResponseStatus upgradeGuardianStatus;

			public UpgradeGuardianResponseStatus UpgradeGuardianStatus
			{
				set
				{
				}
			}
		}

		/// <summary>
		/// Pairs leaderboard data with m_timeSet, which holds DateTime.MinValue until it is
		/// assigned.
		/// </summary>
		public class LeaderboarDataCache
		{
			private DateTime m_timeSet;

			public Leaderboard.LeaderboardData Data
			{
				set
				{
				}
			}

			public DateTime TimeSet
			{
				set
				{
				}
			}
		}

		/// <summary>
		/// Links a matchup id to a list of champion ids, both held as ints.
		/// </summary>
		public class DeadChampions
		{
			private int m_MatchupId;

			private List<int> m_ChampionsIds;

			public int MatchupId
			{
				set
				{
				}
			}

			public List<int> ChampionsIds
			{
				set
				{
				}
			}
		}

		/// <summary>
		/// A holder with public fields only. FedId, Language and the Transports list each stay null
		/// until assigned.
		/// </summary>
		public class GW_RemoteNotificationData
		{
			public string FedId;

			public string Language;

			public List<string> Transports;
		}

		/// <summary>
		/// Being private, this type can be used only inside PlayerProfileComponent. It pairs a
		/// federation id with an arena score in snake_case fields.
		/// </summary>
		private class BonusOrderInfo
		{
			public string fed_id;

			public int arena_score;
		}

		/// <summary>
		/// A clan entry for guild war matchmaking. LastMatches defaults to DateTime.MinValue, and
		/// Rank, Score and Priority default to 0 when left unset.
		/// </summary>
		public class GuildwarMatchmakingData
		{
			public string ClanId;

			public string ClanName;

			public DateTime LastMatches;

			public int Rank;

			public int Score;

			public int Priority;
		}

		/// <summary>
		/// Carries a matchmaking result: m_match for the found clan and m_searchCount for the
		/// number of searches.
		/// </summary>
		public class ResponseMatchmaking
		{
			private GuildwarMatchmakingData m_match;

			private int m_searchCount;

			public GuildwarMatchmakingData matchFound
			{
				set
				{
				}
			}

			public int searchCount
			{
				set
				{
				}
			}
		}

		/// <summary>
		/// Event arguments that can be built with a message or without one.
		/// </summary>
		public class NewInboxMessageEventArgs : EventArgs
		{
			private InboxMessage m_Message;

			public NewInboxMessageEventArgs()
			{
			}

			public NewInboxMessageEventArgs(InboxMessage message)
			{
			}

			public InboxMessage Message
			{
				set
				{
				}
			}
		}

		/// <summary>
		/// An arena opponent: its federation id, its defeated flag, its attempts, and an
		/// ArenaOpponentInfo holding what is shown of it.
		/// </summary>
		public class ArenaOpponent
		{
			private string m_FedId;

			private bool m_IsDefeated;

			private int m_Attempts;

			private ArenaOpponentInfo m_ArenaOpponentInfo;

			private string m_ClanAlias;

			public ArenaOpponent()
			{
			}

			/// <summary>
			/// The opponent a matcher's player record gives: its federation id and what its record
			/// shows of it.
			/// </summary>
			public ArenaOpponent(MatcherComponent.MatcherArenaItem item)
			{
				// FedId is set first, and then a new ArenaOpponentInfo is built from the same
				// item. The opponent and its details therefore come from one record, and each
				// opponent gets its own info object rather than a shared one.
				FedId = item.FedId;
				ArenaOpponentInfo = new ArenaOpponentInfo(item);
			}

			public string FedId
			{
				get
				{
					return m_FedId;
				}
				set
				{
					m_FedId = value;
				}
			}

			/// <summary>
			/// Stored and returned as given. Nothing in this class sets it from Attempts or from
			/// IsAttemptMaxed.
			/// </summary>
			public bool IsDefeated
			{
				get
				{
					return m_IsDefeated;
				}
				set
				{
					m_IsDefeated = value;
				}
			}

			public int Attempts
			{
				set
				{
				}
			}

			public virtual bool IsAttemptMaxed
			{
				get;
			}

			[TemplateIgnore(true)]
			public ArenaOpponentInfo ArenaOpponentInfo
			{
				get
				{
					return m_ArenaOpponentInfo;
				}
				set
				{
					m_ArenaOpponentInfo = value;
				}
			}

			/// <summary>
			/// The picture shown for an opponent whose own avatar is hidden.
			/// </summary>
			public string FakeAvatarPath { get; set; }

			/// <summary>
			/// The opponent's place in the arena ranking.
			/// </summary>
			public int Rank { get; set; }

			/// <summary>
			/// The arena points a win against this opponent is expected to bring.
			/// </summary>
			public int ExpectedScore { get; set; }

			/// <summary>
			/// The arena league the opponent is in.
			/// </summary>
			public ArenaTableComponent.LeagueInfo league;

			[TemplateIgnore(true)]
			public string ClanAlias
			{
				set
				{
				}
			}
		}

		/// <summary>
		/// An arena opponent used for revenge. It adds revenge points, dates, an id, an attack
		/// result, an attack loadout and a leader trait index to the base opponent.
		/// </summary>
		public class ArenaRevengeOpponent : ArenaOpponent
		{
			/// <summary>
			/// Six outcomes. FailedDefense is the zero member and so is the default of a
			/// RevengeStatus variable.
			/// </summary>
			public enum RevengeStatus
			{
				FailedDefense,
				SuccededDefense,
				FailedAttack,
				SuccededAttack,
				DefenderWinRevenge,
				DefenderLostRevenge
			}

			private int m_RevengePoints;

			private DateTime m_RevengeDate;

			private bool m_IsRevenge;

			private int m_RevengeId;

			private bool m_IsAttackSucceded;

			private DateTime m_Expiration;

			private List<LoadoutDataSimplified> m_HeroesAttackList;

			private int m_AttackLeaderTraitIdx;

			public ArenaRevengeOpponent()
			{
			}

			public ArenaRevengeOpponent(MatcherComponent.MatcherArenaItem item)
			{
				// This constructor does not chain to ArenaOpponent(item). The parameterless base
				// constructor runs first, and then the same two steps as the base item constructor
				// set FedId and a new ArenaOpponentInfo.
				FedId = item.FedId;
				ArenaOpponentInfo = new ArenaOpponentInfo(item);
			}

			public override bool IsAttemptMaxed
			{
				get;
			}

			public int RevengePoints
			{
				set
				{
				}
			}

			public DateTime RevengeDate
			{
				set
				{
				}
			}

			public bool IsRevenge
			{
				set
				{
				}
			}

			public int RevengeId
			{
				set
				{
				}
			}

			public bool IsAttackSucceded
			{
				set
				{
				}
			}

			public DateTime Expiration
			{
				set
				{
				}
			}

			public List<LoadoutDataSimplified> HeroesAttackList
			{
				set
				{
				}
			}

			public int AttackLeaderTraitIdx
			{
				set
				{
				}
			}
		}

		/// <summary>
		/// The details shown for an arena opponent: its defence loadouts and leader trait, avatar,
		/// level, name, score and battle rating.
		/// </summary>
		public class ArenaOpponentInfo
		{
			private List<LoadoutDataSimplified> m_HeroesDefenseList;

			private int m_DefenseLeaderTraitIdx;

			private string m_Avatar;

			private int m_Level;

			private string m_PlayerName;

			private int m_Score;

			private int m_BattleRating;

			public ArenaOpponentInfo()
			{
			}

			/// <summary>
			/// What a matcher's player record shows of its player: its defence, name, level,
			/// avatar, arena score and battle rating.
			/// </summary>
			public ArenaOpponentInfo(MatcherComponent.MatcherArenaItem item)
			{
				// A null defence list on the item becomes an empty list, so HeroesDefenseList is
				// never null after this constructor and can be iterated at once. For example, a
				// null item list gives Count 0. A non-null list is stored by reference, so it is
				// the same List object the item holds, and changes through either one show in
				// both.
				HeroesDefenseList = item.HeroesDefenseList ?? new List<LoadoutDataSimplified>();
				Avatar = item.Avatar;
				Level = item.Level;
				PlayerName = item.PlayerName;
				Score = item.Score;
				// DefenseLeaderTraitIdx is not copied from the item, so after this constructor it
				// stays 0.
				BattleRating = item.BattleRating;
			}

			public List<LoadoutDataSimplified> HeroesDefenseList
			{
				get
				{
					return m_HeroesDefenseList;
				}
				set
				{
					m_HeroesDefenseList = value;
				}
			}

			public int DefenseLeaderTraitIdx
			{
				get
				{
					return m_DefenseLeaderTraitIdx;
				}
				set
				{
					m_DefenseLeaderTraitIdx = value;
				}
			}

			public string Avatar
			{
				get
				{
					return m_Avatar;
				}
				set
				{
					m_Avatar = value;
				}
			}

			public int Level
			{
				get
				{
					return m_Level;
				}
				set
				{
					m_Level = value;
				}
			}

			public string PlayerName
			{
				get
				{
					return m_PlayerName;
				}
				set
				{
					m_PlayerName = value;
				}
			}

			public int Score
			{
				get
				{
					return m_Score;
				}
				set
				{
					m_Score = value;
				}
			}

			public int BattleRating
			{
				get
				{
					return m_BattleRating;
				}
				set
				{
					m_BattleRating = value;
				}
			}
		}

		/// <summary>
		/// Arena history: a timeline of strings plus int counters for attacks, attack wins, defence
		/// wins, defence losses and gems.
		/// </summary>
		public class ArenaStory
		{
			private List<string> m_Timeline;

			private int m_Att;

			private int m_AttW;

			private int m_DefW;

			private int m_DefL;

			private int m_Gem;

			public List<string> Timeline
			{
				set
				{
				}
			}

			public int Att
			{
				set
				{
				}
			}

			public int AttW
			{
				set
				{
				}
			}

			public int DefW
			{
				set
				{
				}
			}

			public int DefL
			{
				set
				{
				}
			}

			public int Gem
			{
				set
				{
				}
			}

			public void ResetStats()
			{
			}
		}

		public class ArenaDefenseResponse : UserInterfaceRequestResponse
		{
			/// <summary>
			/// Success is the zero member, so an unassigned arenaDefenseStatus holds Success.
			/// EmptyList and DefenseInCooldown are the two statuses besides Success and Failure.
			/// </summary>
			public enum ArenaDefenseResponseStatus
			{
				Success,
				Failure,
				EmptyList,
				DefenseInCooldown
			}

			private ArenaDefenseResponseStatus arenaDefenseStatus;

			public ArenaDefenseResponseStatus ArenaDefenseStatus
			{
				set
				{
				}
			}
		}

		public class RefreshArenaOpponentListResult : UserInterfaceRequestResponse
		{
			/// <summary>
			/// Success is the zero member, so an unassigned resultState holds Success.
			/// NotEnoughCurrency is kept apart from NotEnoughFreeRefresh.
			/// </summary>
			public enum Result
			{
				Success,
				Failure,
				NotEnoughCurrency,
				NotEnoughFreeRefresh
			}

			private Result resultState;

			public Result ResultState
			{
				set
				{
				}
			}
		}

		/// <summary>
		/// A response that carries one arena rank. It is 0 until the setter stores a value, and the
		/// getter returns whatever was stored.
		/// </summary>
		public class ArenaRankResult : UserInterfaceRequestResponse
		{
			private int m_rank;

			public int Rank
			{
				get
				{
					return m_rank;
				}
				set
				{
					m_rank = value;
				}
			}
		}

		public class SetAsyncTeamEventArgs : EventArgs
		{
			private List<int> m_Team;

			private bool m_IsDefense;

			private Tracking.T_GameMode m_GameMode;

			/// <summary>
			/// The private set lets only code inside this class assign Team, IsDefense and
			/// GameMode, so event handlers can only read them.
			/// </summary>
			public List<int> Team
			{
				get;
				private set;
			}

			public bool IsDefense
			{
				get;
				private set;
			}

			public Tracking.T_GameMode GameMode
			{
				get;
				private set;
			}

			/// <summary>
			/// isGuildwar is optional, and a caller that leaves it out passes false.
			/// </summary>
			public SetAsyncTeamEventArgs(List<int> team, bool isDefense, bool isGuildwar = false)
			{
			}
		}

		public partial class AsyncPlayedEventArgs : EventArgs
		{
			private int m_Action;

			private Tracking.Result m_Result;

			private string m_FedId;

			private string m_Opponent;

			private bool m_IsCrashSave;

			private int m_Score;

			private List<int> m_Team;

			private bool m_IsGuildWar;

			/// <summary>
			/// Each of these properties has a private setter, so only code inside this class can
			/// assign them, and handlers of the event can only read them.
			/// </summary>
			public int Action
			{
				get;
				private set;
			}

			public Tracking.Result Result
			{
				get;
				private set;
			}

			public string FedId
			{
				get;
				private set;
			}

			public string Opponent
			{
				get;
				private set;
			}

			public bool IsCrashSave
			{
				get;
				private set;
			}

			public int Score
			{
				get;
				private set;
			}

			public List<int> Team
			{
				get;
				private set;
			}
		}
	}
}
