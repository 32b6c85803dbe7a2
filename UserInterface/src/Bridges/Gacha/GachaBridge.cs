/*
 * Connects the gacha screens to the game's GachaComponent, which is fetched once when the bridge
 * is built. Pulls and champion shard summons are handed to that component for the bridge's player
 * profile, and the caller's callback is passed through. ResetVisibleGachaList reads the group the
 * UI keeps in its "VisibleGachaGroupVO" variable and flags gachas the first time they are seen;
 * the currency-change handler runs it again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Game;
using Ixtarex.Engine;
using UserInterface.Bridges.Gacha.VO;
using UserInterface.Bridges.Mission;
using UserInterface.Bridges.Mission.VO;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Managers;

namespace UserInterface.Bridges.Gacha
{
	public class GachaBridge : Bridge
	{
		/// <summary>
		/// The bridge the UI root registered for this type.
		/// </summary>
		public static GachaBridge Instance { get { return UserInterface.Managers.RootManager.Instance?.BridgesByType.GetValueOrDefault(typeof(GachaBridge)) as GachaBridge; } }

		public override void Destroy()
		{
		}

		private void OnCurrencyChanged(object sender, CurrencyChangedEventArgs e)
		{
			this.ResetVisibleGachaList();
		}

		public void StartGacha(string gachaID, int paymentIndex, Action<GachaUserInterfaceRequestResponse> callback)
		{
			// Info about the previously pulled gacha is cleared before the new pull starts.
			this._gachaComponent.ClearLatestPulledGachaLookupInfo();
			this._gachaComponent.StartGacha(this.PlayerProfile, gachaID, paymentIndex, callback);
		}

		public void StartChampionShardsSummon(GachaVO vo, Action<GachaUserInterfaceRequestResponse> callback)
		{
			StartChampionShardsSummonRequest request = new StartChampionShardsSummonRequest();
			request.GachaID = vo.Id;
			request.CostIndex.Add(0);
			request.TargetChampionUID = vo.Id;
			// The component receives only the VO's id, as the target champion.
			this._gachaComponent.BuyShardChampion(this.PlayerProfile, request.TargetChampionUID, callback);
		}

		public void ResetVisibleGachaList()
		{
			GachaGroupVO gachaGroupVO;
			gachaGroupVO = this.GetVariable("VisibleGachaGroupVO") as GachaGroupVO;
			// With no group in the variable, or a value of another type, nothing is reset.
			if (gachaGroupVO == null)
			{
				return;
			}
			if (gachaGroupVO.Type == GachaGroupType.MONTHLY)
			{
				this._totalChance = 0;
			}
			// A copy of the list is walked. Each gacha with a loot table is marked once per id in
			// preferences: for id "G1" the key is "GACHA_RAKE_WAS_UP_SEEN" + "G1". The first call
			// sets the key to 1 and flags the VO, and later calls leave the VO as it is.
			foreach (GachaVO gachaVO2 in gachaGroupVO.GachaList.ToList<GachaVO>())
			{
				LootTable lootTable = this._gachaComponent.GetGacha(gachaVO2.Id)?.LootTable;
				if (lootTable != null)
				{
					if (PreferenceManager.GetInt("GACHA_RAKE_WAS_UP_SEEN" + gachaVO2.Id, 0) == 0)
					{
						PreferenceManager.SetInt("GACHA_RAKE_WAS_UP_SEEN" + gachaVO2.Id, 1);
						gachaVO2.RakinUpRecentlyChanged = true;
					}
				}
			}
		}

		private bool _isGachaChanceIncreased = false;

		private int _totalChance = 0;

		private GachaComponent _gachaComponent = GameApplication.Instance.GameDefinition.GetComponent<GachaComponent>(true);
	}
}
