using System;
using System.Collections.Generic;
using System.Linq;
using Game;
using UserInterface.Bridges.Gacha.VO;
using UserInterface.Bridges.Mission;
using UserInterface.Bridges.Mission.VO;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Managers;

namespace UserInterface.Bridges.Gacha
{
	/// <summary>
	/// Builds the monthly and weekly summoning offers shown in the open dialog or corner dialog.
	/// </summary>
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
			// Cleared before starting, so the lookup info reflects only this pull.
			this._gachaComponent.ClearLatestPulledGachaLookupInfo();
			this._gachaComponent.StartGacha(new DeviceTime((long)Singleton<GameStateMachine>.Instance.CurrentState.AbsoluteTime), gachaID, paymentIndex, callback);
		}

		public void StartChampionShardsSummon(GachaVO vo, Action<GachaUserInterfaceRequestResponse> callback)
		{
			StartChampionShardsSummonRequest request = new StartChampionShardsSummonRequest();
			request.GachaID = vo.ID;
			request.CostIndex.Add(0);
			request.TargetChampionUID = vo.ID;
		}

		public void ResetVisibleGachaList()
		{
			GachaGroupVO gachaGroupVO;
			if (GlobalDialog.CurrentContent != null)
			{
				gachaGroupVO = GlobalDialog.CurrentContent.GetViewData().GetValue<GachaGroupVO>("VisibleGachaGroupVO");
			}
			else
			{
				CornerDialog currentCornerContent = GlobalCornerDialog.CurrentCornerContent;
				gachaGroupVO = ((currentCornerContent != null) ? currentCornerContent.GetViewData().GetValue<GachaGroupVO>("VisibleGachaGroupVO") : null);
			}
			if (gachaGroupVO == null)
			{
				return;
			}
			if (gachaGroupVO.Type == GachaGroupType.MONTHLY)
			{
				this._totalChance = 0;
				LevelDescriptor currentTower = Singleton<MissionManager>.Instance.CurrentTower;
				LevelDescription description = Singleton<MissionManager>.Instance.GetDescription(currentTower.ScenarioID, null);
				// With no monthly attempts yet, every reward champion is a purchase offer at
				// chance 1000. Otherwise only the first reward gets 5000 and the rank-1 label, and
				// the rest get 0 and rank-2.
				if (GameApp.GetInstance().GetGameMode().GetPlayer().MonthlyTourAttemptCount == 0)
				{
					foreach (int feature in description.RewardChampions)
					{
						ChampionVO championVO = PlayerProfileBridge.GetChampionVO(feature, 1);
						GachaVO item = new GachaVO(championVO.DataKey, "_TAB_PURCHASE_GROUP_1_" + gachaGroupVO.GachaList.Count + 1, championVO.PortraitIconPath, championVO.PortraitIconPath, "0", "0", "0", championVO.FactionPath, championVO.FrameType, false, false, "", championVO.FrameType, championVO.Power, championVO.ClassPath, 0)
						{
							Type = GachaGroupType.MONTHLY,
							IsCompleted = false,
							IsPurchaseType = true,
							Chance = 1000,
							RequiredEvaluation = (int)description.RequiredEvaluation,
							RequiredEvaluationLabel = "eID_HUB_TOWER_COMPLETE_MISSIONS"
						};
						gachaGroupVO.GachaList.Add(item);
					}
				}
				else
				{
					for (int i = 0; i < description.RewardChampions.Count; i++)
					{
						int id = description.RewardChampions[i];
						// Reward ids without a champion description are skipped.
						if (Singleton<CharacterDatabase>.Instance.GetChampionDescription(id) != null)
						{
							ChampionVO championVO2 = PlayerProfileBridge.GetChampionVO(id, 1);
							GachaVO gachaVO = new GachaVO(id.ToString(), "", "", championVO2.PortraitIconPath, "0", "0", "0", championVO2.FactionPath, championVO2.FrameType, false, false, "", championVO2.FrameType, championVO2.Power, championVO2.ClassPath, 0)
							{
								Type = GachaGroupType.MONTHLY,
								IsPurchaseType = false,
								Chance = ((i == 0) ? 5000 : 0),
								RequiredEvaluation = (int)description.RequiredEvaluation,
								RequiredEvaluationLabel = ((i == 0) ? "eID_HUB_TOWER_COMPLETE_MISSIONS_RANK1" : "eID_HUB_TOWER_COMPLETE_MISSIONS_RANK2")
							};
							// The raw label key is the header when localization fails.
							if (!LocalizationManager.TryGetString("eID_GACHA_WIDGET_MONTH_HEADER", out gachaVO.Header, gachaVO.RequiredEvaluationLabel))
							{
								gachaVO.Header = gachaVO.RequiredEvaluationLabel;
							}
							gachaGroupVO.GachaList.Add(gachaVO);
						}
					}
				}
			}
			else
			{
				List<DailyDungeonDescriptor> dailyDungeonScheduleByType = Singleton<EventManager>.Instance.GetDailyDungeonScheduleByType("normal");
				List<ChampionVO> list = ChampionVO.ToChampionVOList(AvailableStoreDescription.GetAvailableChampions(6));
				// Sorted by Power, strongest first. Champions already listed as purchase offers
				// are skipped, so repeated calls add no duplicates.
				list.Sort((ChampionVO e1, ChampionVO e2) => e2.Power.CompareTo(e1.Power));
				foreach (ChampionVO champion in list)
				{
					if (!gachaGroupVO.GachaList.Any((GachaVO l) => l.IsPurchaseType && l.ID == champion.DataKey))
					{
						GachaVO item2 = new GachaVO(champion.DataKey, "", "", champion.PortraitIconPath, "0", "0", "0", champion.FactionPath, champion.FrameType, false, false, "", champion.FrameType, champion.Power, champion.ClassPath, 0)
						{
							Type = GachaGroupType.WEEKLY,
							IsCompleted = false,
							IsPurchaseType = true,
							DungeonScheduleHeaders = ((from t in dailyDungeonScheduleByType
							select t.Title).ToList<string>() ?? new List<string>()),
							DungeonScheduleIcons = ((from t in dailyDungeonScheduleByType
							select t.IconPath).ToList<string>() ?? new List<string>())
						};
						gachaGroupVO.GachaList.Add(item2);
					}
				}
			}
			// Loops over a copy because the loop inserts into GachaList.
			foreach (GachaVO gachaVO2 in gachaGroupVO.GachaList.ToList<GachaVO>())
			{
				LootTableDescription lootTable = Singleton<CharacterDatabase>.Instance.GetLootTable(gachaVO2.ID);
				if (lootTable != null)
				{
					// The probability is cast to int before it is multiplied by Base, e.g. 2.7
					// with Base 100 gives 200.
					gachaVO2.Chance = (int)GameApp.GetInstance().GetGameConfig().ProbabilityConfig.GetProbability(lootTable.ProbabilityTable) * GameApp.GetInstance().GetGameConfig().ProbabilityConfig.Base;
					// The flag is stored per gacha id, so RakinUpRecentlyChanged is set only the
					// first time this offer is processed.
					if (PreferenceManager.GetInt("GACHA_RAKE_WAS_UP_SEEN" + gachaVO2.ID, 0) == 0)
					{
						PreferenceManager.SetInt("GACHA_RAKE_WAS_UP_SEEN" + gachaVO2.ID, 1);
						gachaVO2.RakinUpRecentlyChanged = true;
					}
					// Uses the first rarity that is not the brown shard rarity. First throws if
					// there is none.
					ChampionLootTableData[] results = lootTable.LootTable.Rarities.Where((LootTableData p) => p.Rarity != LootTableDescription.CHAMPION_SHARD_BROWN_RARITY_KEY).First<LootTableData>().Results;
					int championId = 0;
					ChampionDescription championDescription = null;
					bool isListed = false;
					// Stops at the first result whose champion is already listed. If none matches,
					// the offer gets no cover.
					foreach (ChampionLootTableData result in results)
					{
						championId = result.ChampionID;
						championDescription = Singleton<CharacterDatabase>.Instance.GetChampionDescription(championId);
						if (gachaGroupVO.GachaList.Any((GachaVO p) => p.ID == championDescription.DataKey))
						{
							isListed = true;
							break;
						}
					}
					if (!isListed)
					{
						continue;
					}
					GachaVO gachaVO3 = new GachaVO(championId.ToString(), "", "", "", "0", "0", "0", "", -1, false, false, "", 0, PlayerProfileBridge.GetChampionVO(championId, 1).Power, ClassAbilityDescription.GetFactionPath(championDescription.ClassType), championDescription.Rarity.ToString());
					if (!gachaVO2.IsPurchaseType)
					{
						gachaVO3.CovermaskAlreadyOwned = Singleton<PlayerProfileManager>.Instance.CurrentProfile.GetIndexLookup("CHARACTER", championId) != -1;
					}
					gachaVO3.CovermaskClosed = false;
					// Purchase offers put the cover at the front of the list. Other offers keep it
					// in their own CovermaskList, and only they get the owned flag.
					if (gachaVO2.IsPurchaseType)
					{
						gachaGroupVO.GachaList.Insert(0, gachaVO3);
					}
					else
					{
						gachaVO2.CovermaskList.Add(gachaVO3);
					}
				}
			}
		}

		private bool _isGachaChanceIncreased = false;

		private int _totalChance = 0;

		private GachaComponent _gachaComponent = Singleton<GameLogicManager>.Instance.GameLogic.GetComponent<GachaComponent>();
	}
}
