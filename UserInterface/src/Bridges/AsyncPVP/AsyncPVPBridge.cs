using Game;
using System;
using System.Collections.Generic;
using UserInterface.Bridges.AsyncPVP.VO;
using UserInterface.Bridges.PlayerProfile.VO;
using static Game.ArenaTableComponent;
using static Game.PlayerProfileComponent;

namespace UserInterface.Bridges.AsyncPVP
{
	/// <summary>
	/// Carries the arena EventStatus to subscribers of ArenaStateUpdate.
	/// </summary>
	public class ArenaEventArgs
	{
		public EventStatus EventStatus { set { } }

		/// <summary>
		/// The arena's event the update is about, with its status; null for an update with none.
		/// </summary>
		public EventStatusResponse Event { get; set; }
	}

	/// <summary>
	/// The static usings let nested types of ArenaTableComponent and PlayerProfileComponent be
	/// named here without their outer class.
	/// </summary>
	public class AsyncPVPBridge : Bridge
	{
		/// <summary>
		/// The bridge the UI root registered for this type.
		/// </summary>
		public static AsyncPVPBridge Instance { get { return UserInterface.Managers.RootManager.Instance?.BridgesByType.GetValueOrDefault(typeof(AsyncPVPBridge)) as AsyncPVPBridge; } }

		private int _cachedArenaScore;
		private AsyncOpponentVO _preSelectedOpponent;

		public event ArenaEventHandler ArenaStateUpdate;
		public int CachedArenaScore { set { } }
		public string PVPEnergy { get; }
		public string PVPCurrency { get; }
		public string PVPTrophy { get; }
		public AsyncOpponentVO PreSelectedOpponent { set { } }
		public bool IsArenaAvailable { get; }

		/// <summary>
		/// The arena's currencies are the wallet's rows of these ids (the trophies are the arena's points).
		/// </summary>
		public AsyncPVPBridge()
		{
			PVPTrophy = "Trophy";
		}

		/// <summary>
		/// The name the profile keeps the arena team of that index under: the arena's level type for the
		/// first team, with its index after it for the others.
		/// </summary>
		public string GetArenaTeamId(int teamIndex)
		{
			return teamIndex == 0 ? LevelType.Arena.ToString() : LevelType.Arena.ToString() + teamIndex;
		}

		/// <summary>
		/// The power a team needs to attack in the arena, as the game's global data sets it.
		/// </summary>
		public int GetArenaMinTeamPower()
		{
			return GlobalData.Instance.ARENA_MIN_TEAM_POWER;
		}

		/// <summary>
		/// How many leaders an arena defence team has, as the game's global data sets it.
		/// </summary>
		public int GetArenaMaxLeadersCount()
		{
			return GlobalData.Instance.ARENA_MAX_LEADERS;
		}

		/// <summary>
		/// Starts the attack on that opponent with the player's selected arena team (its heroes and its
		/// leader) through the gameplay bridge; once the game server started it, its fight's level loads.
		/// </summary>
		public void StartArenaBattle(AsyncOpponentVO opponent)
		{
			Loadout team = PlayerProfile.LoadoutInfos?.GetValueOrDefault(GetArenaTeamId(UserInterface.Data.PlayerData.GetSelectArenaPlayerTeamID()));
			var gameplayBridge = (UserInterface.Bridges.Gameplay.GameplayBridge)Root.BridgesByType[typeof(UserInterface.Bridges.Gameplay.GameplayBridge)];
			gameplayBridge.PlayArenaLevel(result =>
			{
				if (!result.ServerError && result.strMission != null)
				{
					GameManager.GameplayManager.LoadLevel(result.strMission);
				}
			}, team?.TeamIds ?? new List<int>(), opponent.UniqueID, team?.LeaderTraitIdx ?? 0);
		}

		public override void Destroy()
		{
		}

		public void LoadOpponents(Action<UserInterfaceRequestResponse> callback)
		{
		}

		public void RequestOpponents(bool isFreeRefresh, Action<RefreshArenaOpponentListResult> callback)
		{
			PlayerProfile.RequestArenaOpponents(callback);
		}

		/// <summary>
		/// The arena's opponents the profile's last request found, as the screens show them.
		/// </summary>
		public List<AsyncOpponentVO> Opponents
		{
			get { return PlayerProfile.ArenaOpponents?.ConvertAll(opponent => new AsyncOpponentVO(opponent)) ?? new List<AsyncOpponentVO>(); }
		}

		/// <summary>
		/// The players who attacked this one, as the profile's last request found them.
		/// </summary>
		public List<RevengeOpponentVO> RevengeOpponents
		{
			get { return PlayerProfile.ArenaRevengeOpponents?.ConvertAll(opponent => new RevengeOpponentVO(opponent)) ?? new List<RevengeOpponentVO>(); }
		}

		/// <summary>
		/// The callback may be left null.
		/// </summary>
		public void RefreshArenaState(Action<EventStatusResponse> callback = null)
		{
		}

		private void RefreshArenaStateCallback(EventStatusResponse obj)
		{
		}

		public void GetArenaScore(Action<int> callback)
		{
		}

		public void RequestRevengeTargets(Action<RefreshArenaOpponentListResult> callback)
		{
			PlayerProfile.RequestArenaRevengeTargets(callback);
		}

		/// <summary>
		/// leaderTraitIdx is an index, not an id.
		/// </summary>
		public void SetDefense(List<int> uniqueIDs, int leaderTraitIdx, Action<ArenaDefenseResponse> callback)
		{
			// The team is kept as the profile's arena defence loadout, its leader at that index, and
			// saved with the profile.
			PlayerProfile.SaveLoadoutRequest(ArenaDefenseLoadoutParamName, uniqueIDs, response =>
			{
				PlayerProfile.LoadoutInfos[ArenaDefenseLoadoutParamName].LeaderTraitIdx = leaderTraitIdx;
				callback?.Invoke(new ArenaDefenseResponse { Status = response.Status == 1 ? UserInterfaceRequestResponse.RequestStatus.Success : UserInterfaceRequestResponse.RequestStatus.Failure });
			});
		}

		public void DebugRequestWorthyOpponents(bool isFreeRefresh, Action<RefreshArenaOpponentListResult> callback)
		{
		}

		public delegate void ArenaEventHandler(object sender, ArenaEventArgs args);
	}
}
