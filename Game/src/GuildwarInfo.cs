namespace Game
{
	using System;
	using System.Collections.Generic;
	using System.Net.Http.Headers;
	using System.Linq;
	using Ixtarex.OnlinePlatform;
	using Newtonsoft.Json;
	
	using System.Runtime.CompilerServices;
	
	/// <summary>
	/// Clan war state for one clan. Members marked JsonIgnore are runtime-only: they are never
	/// written to JSON and stay null or false on a freshly deserialized instance until the caller
	/// sets them.
	/// </summary>
	public class GuildwarInfo
	{

		[JsonIgnore]
		public PlayerProfileComponent profile;

		/// <summary>
		/// HTTP entity tag held beside the loaded data rather than inside it, so it is not part of
		/// the stored document.
		/// </summary>
		[JsonIgnore]
		public EntityTagHeaderValue Etag;

		/// <summary>
		/// id of the clan the data originate from
		/// </summary>
		[JsonIgnore]
		public string ClanId;

		[JsonIgnore]
		public bool IsPrepared;

		[JsonIgnore]
		public bool IsNew;

		public int Version;
		public string CreatedBy;
		public string ChangedBy;

		public int ActiveIndex;
		public int BenchSeasonSize;

		public List<string> DefBench;
		public List<string> NextOffBench;

		public int ELO;
		public int StartELO;
		/// <summary>
		/// Set to the UTC time of construction. Newtonsoft.Json overwrites it when the JSON carries
		/// a SavedDate.
		/// </summary>
		public DateTime SavedDate = DateTime.UtcNow;

		public class MemberInfo
		{



			/// <summary>
			/// Stored under the keys "L" and "W". Renaming them would stop previously saved data
			/// from mapping onto these properties.
			/// </summary>
			[JsonProperty("L")]
			public int Loss { [MethodImpl(MethodImplOptions.NoInlining)] set { } }
			[JsonProperty("W")]
			public int Win { [MethodImpl(MethodImplOptions.NoInlining)] set { } }
			private int old;
			private int oldMatchup;

			[MethodImpl(MethodImplOptions.NoInlining)]
			public MemberInfo()
			{

			}
		}

		public class CombatStats
		{
			public int AttW;
			public int AttL;
			public int DefW;
			public int DefL;

			/// <summary>
			/// The fights won, attacking and defending.
			/// </summary>
			public int winnings { get { return AttW + DefW; } }

			/// <summary>
			/// The fights lost, attacking and defending.
			/// </summary>
			public int losses { get { return AttL + DefL; } }
		}

		/// <summary>
		/// Enum values are 0 to 4 in declared order, and Attackable is default(AttackState).
		/// Newtonsoft.Json writes enums as numbers by default, so reordering changes what stored
		/// values mean.
		/// </summary>
		public enum AttackState
		{
			Attackable,
			NotSelectedInWar,
			AllAttackDone,
			AlreadyAttacked,
			Invalid,
			/// <summary>
			/// The opponent's fight as it ended (won, lost) or none fought yet.
			/// </summary>
			WIN,
			LOSE,
			EMPTY
		}

		public int PrevMatchupId = 0;

		/// <summary>
		/// Left as 0 and default(DateTime), i.e. DateTime.MinValue, when absent from the JSON.
		/// </summary>
		public int DisqualifiedSeasonId;
		public DateTime DisqualifiedTime;

		public int Energy;
		public DateTime EnergyDate;

		public DateTime LastMatchmakingDate;
		public MatchupLog ActiveDefenseLog;
		public int DefenseCount;
		public int ActiveDefenseScoreOffset;

		// Auto matchup start time
		public DateTime AutoMatchupStartTime = DateTime.MinValue;
		public string AutoMatchupUpdatedBy;//fedid of player who registered auto-matchup
		public string AutoMatchupStartedBy;//fedid of player who started auto-matchup

		public MatchupInfo MatchupInfo;

		public List<MatchupLog> MatchupLogs;
		public List<MatchupLog> PrevMatchupLogs;

		public Dictionary<string, int> Contribution;

		public Dictionary<int, SeasonDataForRewards> SeasonPrevData;
		public Dictionary<string, MemberInfo> MembersInfo;

		// Dirty bool to try and solve concurrency: apply matchup result after swapping defense loadouts
		[JsonIgnore]//exclude this property from JSON serialization
		private bool ApplyMatchupOverInProgress;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void PostLoad()
		{
					}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void AddContribution(string fed_id, int value)
		{
					}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void RegisterForSeason(List<string> defensive_bench, bool apply_decay)
		{
					}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void StartMatchup(DateTime now, List<OpponentMatchupInfo> opponents, GuildwarInfo opp_info, Clan my_clan, Clan opp_clan, int opp_rank, int base_rewards, bool use_automatchup = false)
		{
					}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void StartMission(string attacker_fedId, string defender_fedId, BattleLog battle)
		{
					}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetDefenseDefeat()
		{
					}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void IncEnergy(int inc, bool no_limit = false)
		{
					}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ResetEnergy(int amount = 0)
		{
					}

		// Disabled attack log will compute outcome and apply them automatically
		// (except attack rewards, the mission must be ended in order to get that part)
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void PrepareBattleLogs()
		{
					}
	}

}
