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
		private int _cachedArenaScore;
		private AsyncOpponentVO _preSelectedOpponent;

		public event ArenaEventHandler ArenaStateUpdate;
		public int CachedArenaScore { set { } }
		public string PVPEnergy { get; }
		public string PVPCurrency { get; }
		public string PVPTrophy { get; }
		public AsyncOpponentVO PreSelectedOpponent { set { } }
		public bool IsArenaAvailable { get; }

		public override void Destroy()
		{
		}

		public void LoadOpponents(Action<UserInterfaceRequestResponse> callback)
		{
		}

		public void RequestOpponents(bool isFreeRefresh, Action<RefreshArenaOpponentListResult> callback)
		{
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
		}

		/// <summary>
		/// leaderTraitIdx is an index, not an id.
		/// </summary>
		public void SetDefense(List<int> uniqueIDs, int leaderTraitIdx, Action<ArenaDefenseResponse> callback)
		{
		}

		public void DebugRequestWorthyOpponents(bool isFreeRefresh, Action<RefreshArenaOpponentListResult> callback)
		{
		}

		public delegate void ArenaEventHandler(object sender, ArenaEventArgs args);
	}
}
