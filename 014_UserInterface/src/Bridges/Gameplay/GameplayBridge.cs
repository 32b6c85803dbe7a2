using System;
using System.Collections.Generic;
using System.Linq;
using Game;
using Ixtarex.Engine.UI.Diagnostics;
using UserInterface.Bridges.Mission;
using UserInterface.Bridges.Mission.VO;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Bridges.Utils;
using UserInterface.Controls.GenericAlert;
using Ixtarex.Engine.Notifications;
using UserInterface.Managers;
using static Game.AllScenarios;

namespace UserInterface.Bridges.Gameplay
{
	public partial class GameplayBridge : Bridge
	{
		/// <summary>
		/// Summed bonus for one stat type within one difficulty.
		/// </summary>
		private class StatValueView
		{
			public Stats.Type Type { get; set; }

			public float Flat { get; set; }

			public float Percent { get; set; }
		}

		public string DebugLevelToLoad
		{
			get
			{
				return this._debugLevelToLoad;
			}
			set
			{
				this._debugLevelToLoad = value;
			}
		}

		public string DebugLevelID
		{
			get
			{
				return this._debugLevelID;
			}
			internal set
			{
				this._debugLevelID = value;
			}
		}

		public Difficulty DebugMissionDifficulty
		{
			get
			{
				return this._debugMissionDifficulty;
			}
			internal set
			{
				this._debugMissionDifficulty = value;
			}
		}

		public int DebugDay
		{
			get
			{
				return this._debugDay;
			}
			set
			{
				this._debugDay = value;
			}
		}

		public List<DropTableVO> DropTableList
		{
			get
			{
				return this._dropTableList;
			}
		}

		[Debug("Menu")]
		public static bool IsCoopEnabled
		{
			get
			{
				return GameplayBridge._isCoopEnabled;
			}
			set
			{
				GameplayBridge._isCoopEnabled = value;
			}
		}

		/// <summary>
		/// These level-selection fields are static and shared. SetCurrentLevel and UnlockMode
		/// overwrite them.
		/// </summary>
		public static LevelType LevelType
		{
			get
			{
				return GameplayBridge._levelType;
			}
			set
			{
				GameplayBridge._levelType = value;
			}
		}

		public static string ScenarioID
		{
			get
			{
				return GameplayBridge._scenarioID;
			}
			set
			{
				GameplayBridge._scenarioID = value;
			}
		}

		public static string MissionID
		{
			get
			{
				return GameplayBridge._missionID;
			}
			set
			{
				GameplayBridge._missionID = value;
			}
		}

		public static Difficulty Difficulty
		{
			get
			{
				return GameplayBridge._difficulty;
			}
			set
			{
				GameplayBridge._difficulty = value;
			}
		}

		public DayOfWeek DungeonDayOfWeek
		{
			get
			{
				return this._dungeonDayOfWeek;
			}
			private set
			{
				this._dungeonDayOfWeek = value;
			}
		}

		public MissionBridge MissionBridge { get; private set; }

		public bool IsLevelValid { get; }

		/// <summary>
		/// Only the current mission bridge is torn down.
		/// </summary>
		public override void Destroy()
		{
			if (this.MissionBridge != null)
			{
				this.MissionBridge.Destroy();
			}
		}

		public void LoadHUB()
		{
			// The failure handler is set before the level loads, so a failed resume during this
			// load shows the alert.
			GameApp.GetInstance().OnResumeFailure = new Action(this.ResumeFailure);
			this.SetCurrentLevel(GameApp.GetInstance().GameConfig.GetDefaultLevel());
			Singleton<HUBUIManager>.Instance.PlayLevel(new Action<LoadLevelTransactionResult>(this.LoadHUBCallback));
		}

		private void ResumeFailure()
		{
			GenericAlert.ShowSingleButton(LocalizationManager.GetString("eID_GENERICALERT_SAVED_STATE_DELETED_TITLE"), "", LocalizationManager.GetString("eID_GENERICALERT_Button_OK"), this.ResumeFailCallback);
		}

		private void ResumeFailCallback(object sender, PopUpAnswer args)
		{
			// Once the alert is dismissed, the default level is loaded directly through the game
			// mode.
			GameApp.GetInstance().GetGameMode().LoadLevel(GameApp.GetInstance().GameConfig.GetDefaultLevel().ID);
		}

		private void LoadHUBCallback(LoadLevelTransactionResult obj)
		{
			Singleton<AnalyticsBridge>.Instance.LogMilestone(EngagementType.ENTER_HUB, EngagementDroplet.Step.Start, "Login");
			// Both branches reset CountEnterTimes; only the HUD mode differs. ENTER_FIRST_HUB is
			// recorded on every HUB load.
			if (Singleton<HUBManager>.Instance.IsFirstTime)
			{
				Singleton<HUDBridge>.Instance.RequestUpdateMode(UIMode.MODE_FIRST_TIME_HUB, new string[0]);
				Singleton<HUBManager>.Instance.CountEnterTimes = 0;
			}
			else
			{
				Singleton<HUDBridge>.Instance.RequestUpdateMode(UIMode.HIDDEN, new string[0]);
				Singleton<HUBManager>.Instance.CountEnterTimes = 0;
			}
			Singleton<DeltaDNABridge>.Instance.RecordMilestone("ENTER_FIRST_HUB", "");
		}

		/// <summary>
		/// Any live mission bridge is destroyed before the new one is built, so at most one exists
		/// at a time.
		/// </summary>
		public void PlayLevel(Action<StartMissionResult> callback, List<int> teamIDs = null, string friendRep = null, LevelType? levelType = null, string scenarioID = "unassigned", string missionID = "unassigned", Difficulty difficulty = Difficulty.None, int leaderTraitIdx = -1, MissionRedirection? redirection = null, bool useSpeedStone = false, bool isAutoReplay = false)
		{
			if (this.MissionBridge != null)
			{
				this.MissionBridge.Destroy();
			}
			LoadingManager.Instance.RequestSetLoadingModeByIndex((uint)levelType, scenarioID, missionID, (uint)difficulty);
			this.MissionBridge = new MissionBridge(callback, teamIDs, friendRep, levelType, scenarioID, missionID, difficulty, 0, null, leaderTraitIdx, redirection, useSpeedStone, isAutoReplay, null, -1);
		}

		public void ReplayLevel(Action<StartMissionResult> callback, bool isAutoReplay = false)
		{
			if (this.MissionBridge != null)
			{
				this.MissionBridge.Destroy();
			}
			this.MissionBridge = MissionBridge.StartMissionReplay(callback, isAutoReplay);
		}

		public void PlayArenaLevel(Action<StartMissionResult> callback, List<int> loadout = null, string oppFedId = "", int leaderTraitIdx = 0, MissionRedirection? redirection = null, bool isRevenge = false, int revengeId = -1)
		{
			if (this.MissionBridge != null)
			{
				this.MissionBridge.Destroy();
			}
			// Arena missions pass the opponent id and no level type, scenario or difficulty.
			this.MissionBridge = new MissionBridge(callback, loadout, null, null, "unassigned", "unassigned", Difficulty.None, 0, oppFedId, leaderTraitIdx, redirection, false, false, null, -1);
		}

		public void SetCurrentLevel(LevelDescriptor levelDescriptor)
		{
			GameplayBridge.LevelType = levelDescriptor.LevelType;
			GameplayBridge.ScenarioID = levelDescriptor.Scenario;
			GameplayBridge.MissionID = levelDescriptor.Mission;
			GameplayBridge.Difficulty = levelDescriptor.Difficulty;
		}

		public void UnlockMode(LevelType levelType, Action<UserInterfaceRequestResponse> callback)
		{
			// Keeps only the level type and clears scenario, mission and difficulty.
			GameplayBridge.LevelType = levelType;
			GameplayBridge.ScenarioID = null;
			GameplayBridge.MissionID = null;
			GameplayBridge.Difficulty = Difficulty.None;
		}

		public void UnlockMode(int numMissions, LevelType? levelType = null)
		{
			// A locked tower is unlocked by starting a tower level with a no-op callback. An
			// unlocked tower does nothing. Every other type goes to UnlockTournament.
			if (levelType == LevelType.TOWER)
			{
				if (!Singleton<MissionManager>.Instance.GetInfo(levelType.Value, null, null, Difficulty.None).IsUnlocked())
				{
					this.PlayLevel(delegate(StartMissionResult result)
					{
					}, null, null, new LevelType?(LevelType.TOWER), "unassigned", "unassigned", Difficulty.None, -1, null, false, false);
				}
				return;
			}
			Singleton<MissionManager>.Instance.UnlockTournament(levelType);
		}

		public void ClearUnlockable(LevelType levelType, string scenarioId = "")
		{
			MissionManager instance = Singleton<MissionManager>.Instance;
			// With a scenario id, the attempted index is moved to the scenario's last mission.
			// Without one, the level type's index is reset to 1.
			if (levelType == LevelType.Story && !string.IsNullOrEmpty(scenarioId))
			{
				MissionManager.Info info = instance.GetInfo(levelType, scenarioId, null, Difficulty.None);
				info.LastUnlockedMissionIndexAttempted = info.LastMissionIndex;
				return;
			}
			instance.GetInfo(levelType, null, null, Difficulty.None).LastUnlockedMissionIndexAttempted = 1;
		}

		public void UnlockNextScenarioRequest(LevelType levelType, Difficulty difficulty, Action<UserInterfaceRequestResponse> callback)
		{
		}

		public void FillScenarioMissionVO(ScenarioVO scenario)
		{
			MissionManager instance = Singleton<MissionManager>.Instance;
			foreach (MissionVO missionVO in scenario.Missions)
			{
				MissionManager.Info missionInfo = instance.GetInfo(scenario.LevelType, scenario.ID, missionVO.ID, Difficulty.None);
				missionVO.LevelType = scenario.LevelType;
				missionVO.ScenarioIndex = scenario.Index;
				// Scenario missions always use Difficulty.None. Without a description, the reward
				// fields keep their earlier values.
				missionVO.Difficulty = Difficulty.None;
				missionVO.IsClaimed = missionInfo.IsClaimed();
				missionVO.IsUnlocked = missionInfo.IsUnlocked();
				missionVO.IsCompleted = missionInfo.IsCompleted();
				missionVO.Evaluation = missionInfo.Evaluation;
				LevelDescription description;
				if (instance.Descriptions.TryGetValue(missionVO.ID, out description))
				{
					this.FillMissionRewardVO(missionVO, missionInfo, description);
				}
			}
		}

		public void FillDifficultyChampionVO(DifficultyVO difficulty)
		{
			MissionManager instance = Singleton<MissionManager>.Instance;
			foreach (MissionVO missionVO in difficulty.Missions)
			{
				MissionManager.Info missionInfo = instance.GetInfo(difficulty.LevelType, difficulty.ScenarioID, missionVO.ID, difficulty.Difficulty);
				missionVO.LevelType = difficulty.LevelType;
				missionVO.ScenarioIndex = difficulty.ScenarioIndex;
				missionVO.Difficulty = difficulty.Difficulty;
				// Cost defaults to 1 and is replaced by UnlockCost only when a description exists.
				// Reward champions are rebuilt on each call as level-1, info-only entries.
				missionVO.Cost = 1;
				missionVO.IsClaimed = missionInfo.IsClaimed();
				missionVO.IsUnlocked = missionInfo.IsUnlocked();
				missionVO.IsCompleted = missionInfo.IsCompleted();
				missionVO.Evaluation = missionInfo.Evaluation;
				LevelDescription description;
				if (instance.Descriptions.TryGetValue(missionVO.ID, out description))
				{
					missionVO.RewardChampions.Clear();
					missionVO.Cost = description.UnlockCost;
					foreach (int feature in description.RewardChampions)
					{
						ChampionVO item = PlayerProfileBridge.GetChampionVO(feature, 1);
						item.IsInfoOnly = true;
						missionVO.RewardChampions.Add(item);
					}
				}
			}
		}

		public void SetDifficulyExposed(LevelType levelType, string scenarioID, Difficulty _difficulty)
		{
			MissionManager instance = Singleton<MissionManager>.Instance;
			// Exposure is stored on the level type's info. The scenarioID passed in does not
			// select it.
			MissionManager.Info info = instance.GetInfo(levelType, null, null, Difficulty.None);
			info.SetDifficultyExposed(_difficulty);
		}

		public void SetLootTableExposed(LevelType levelType, string scenarioID)
		{
			MissionManager instance = Singleton<MissionManager>.Instance;
			MissionManager.Info info = instance.GetInfo(levelType, scenarioID, null, Difficulty.None);
			// Setting it to the last mission index marks every mission's loot table as seen.
			info.LootTableExposed = info.LastMissionIndex;
		}

		public void SetNewDailyDungeonAsExposed()
		{
			MissionManager instance = Singleton<MissionManager>.Instance;
			MissionManager.Info info = instance.GetInfo(LevelType.DUNGEON, Singleton<MissionManager>.Instance.CurrentDailyDungeon.ID, null, Difficulty.None);
			info.LootTableExposed = 1;
		}

		public void SetNewMonthlyTowerAsExposed()
		{
			LevelDescriptor currentTower = Singleton<MissionManager>.Instance.CurrentTower;
			MissionManager.Info info = Singleton<MissionManager>.Instance.GetInfo(currentTower.LevelType, currentTower.Scenario, currentTower.Mission, currentTower.Difficulty, null);
			info.LootTableExposed = 1;
			// Exposing a new tower also resyncs the DUNGEON notification counter.
			Singleton<NotificationsManager>.Instance.SyncNotificationCounter(NotificationType.DUNGEON, null);
		}

		public void AddScenarioMissionHistory(LevelType levelType, string scenarioID, string missionID, Difficulty difficulty)
		{
			Singleton<MissionManager>.Instance.GetInfo(levelType, scenarioID, missionID, difficulty);
		}

		public void ClaimMissionRewards(Action<ClaimScenarioMissionResult> callback, LevelType? levelType = null, string scenarioID = "unassigned", string missionID = "unassigned", Difficulty difficulty = Difficulty.None)
		{
			PlayerProfile.ClaimScenarioMission(scenarioID, missionID, difficulty, delegate(ClaimScenarioMissionResult result)
			{
				if (result.SubStatus == ClaimScenarioMissionStatus.Success)
				{
					// The inventory is refreshed before analytics. The callback runs whatever the
					// claim result.
					((PlayerProfileBridge)Root.BridgesByType[typeof(PlayerProfileBridge)]).RefreshInventory(false, null);
					ScenarioEventLogData logData = this.BuildScenarioEventLogData();
					DeltaDNABridge deltaDNABridge = Singleton<DeltaDNABridge>.Instance;
					TutorialManager tutorialManager = TutorialManager.Instance;
					// 255 is sent as the stage number when no TutorialManager exists.
					deltaDNABridge.SetTutorialV4StageNo((tutorialManager != null) ? tutorialManager.StepIndex : 255);
					Singleton<DeltaDNABridge>.Instance.LogMissionComplete(logData, false);
				}
				if (callback != null)
				{
					callback(result);
				}
			});
		}

		private void BuildDropTableList()
		{
			// The list is reset first, so every early return leaves it empty rather than stale.
			this._dropTableList = new List<DropTableVO>();
			if (Singleton<MissionManager>.Instance.CurrentScenario == null)
			{
				return;
			}
			Scenario currentScenario = Singleton<MissionManager>.Instance.CurrentScenario;
			MissionManager instance = Singleton<MissionManager>.Instance;
			ScenarioDescription scenarioDescription;
			instance.ScenarioDescriptions.TryGetValue(currentScenario.ID, out scenarioDescription);
			if (scenarioDescription == null)
			{
				return;
			}
			Scenario currentMission = Singleton<MissionManager>.Instance.CurrentMission;
			if (currentMission == null)
			{
				return;
			}
			LevelDescription levelDescription;
			instance.Descriptions.TryGetValue(currentMission.ID, out levelDescription);
			if (levelDescription == null)
			{
				return;
			}
			this._arenaTableComponent = new ArenaTableComponent(PlayerProfile, null, levelDescription);
			List<int> dropTable = this._arenaTableComponent.GetDropTable();
			// Drop id 0 adds gold shards, 2 brown and 90 blue. Any other id adds nothing.
			foreach (int id in dropTable)
			{
				if (id != 0)
				{
					if (id != 2)
					{
						if (id == 90)
						{
							DropTableVO item = new DropTableVO
							{
								DropPoolId = Gameplay.DropPoolId.CHAMPION_SHARD_BLUE,
								Amount = levelDescription.ChampionShardBlueDropCount,
								MaxCount = levelDescription.ChampionShardBlueMaxDrop,
								StackCount = 0,
								PortraitPath = "UserInterface/Common/Popup/MissionComplete/Drops/ChampionShard.asset:Blue"
							};
							this.DropTableList.Add(item);
						}
					}
					else
					{
						DropTableVO item2 = new DropTableVO
						{
							DropPoolId = Gameplay.DropPoolId.CHAMPION_SHARD_BROWN,
							Amount = levelDescription.ChampionShardBrownDropCount,
							MaxCount = levelDescription.ChampionShardBrownMaxDrop,
							StackCount = 0,
							PortraitPath = "UserInterface/Common/Popup/MissionComplete/Drops/ChampionShard.asset:Brown"
						};
						this.DropTableList.Add(item2);
					}
				}
				else
				{
					DropTableVO item3 = new DropTableVO
					{
						DropPoolId = Gameplay.DropPoolId.CHAMPION_SHARD,
						Amount = levelDescription.ChampionShardDropCount,
						MaxCount = levelDescription.ChampionShardMaxDrop,
						StackCount = 0,
						PortraitPath = "UserInterface/Common/Popup/MissionComplete/Drops/ChampionShard.asset:Gold"
					};
					this.DropTableList.Add(item3);
				}
			}
		}

		/// <summary>
		/// Builds the leader picker. Each row shows the champion's first trait, or 0% when it has
		/// none.
		/// </summary>
		public void ChooseLeaderFromLoadout(List<ChampionVO> champions, int currentIndex, Action<int> callback)
		{
			List<UserInterface.GenericMenuVO> items = new List<UserInterface.GenericMenuVO>();
			foreach (ChampionVO championVO in champions)
			{
				UserInterface.GenericMenuVO genericMenuVO = new UserInterface.GenericMenuVO();
				genericMenuVO.ItemType = UserInterface.GenericMenuVO.BASIC_ITEM;
				genericMenuVO.HasWarningIcon = false;
				genericMenuVO.Enabled = true;
				genericMenuVO.IsFocusable = true;
				genericMenuVO.PortraitPath = championVO.PortraitIconPath;
				genericMenuVO.HeaderLabel = "";
				genericMenuVO.SubHeaderLabel = "";
				genericMenuVO.DescriptionLabel = "";
				string msg = string.Format(PopUpWindowTexts.GENERIC_STAT_DESCRIPTION, new object[]
				{
					championVO.HasTraits ? ("+" + championVO.Traits[0].AttackIncrease + "%") : "0%",
					championVO.HasTraits ? ("+" + championVO.Traits[0].DefenseIncrease + "%") : "0%",
					championVO.HasTraits ? ("+" + championVO.Traits[0].HealthIncrease + "%") : "0%",
					championVO.HasTraits ? championVO.Traits[0].NameKey : "",
					championVO.HasTraits ? championVO.Traits[0].DescriptionKey : ""
				});
				genericMenuVO.DescriptionLabel = LogUtils.BuildLogString(msg);
				genericMenuVO.ReleaseHandler += delegate(IGenericDataSource obj)
				{
					// The index is found by reference against UserData, so the selected VO must
					// come from this champions list.
					int index = champions.FindIndex((ChampionVO x) => x == ((UserInterface.GenericMenuVO)obj).UserData);
					if (callback != null)
					{
						callback(index);
					}
				};
				genericMenuVO.UserData = championVO;
				genericMenuVO.SelectHandler += delegate(SelectableVO item, bool _select)
				{
					int index = champions.FindIndex((ChampionVO x) => x == ((UserInterface.GenericMenuVO)item).UserData);
					this.UpdateLeaderSelection(champions, index);
				};
				items.Add(genericMenuVO);
			}
			// Preselects the first champion of the director's leader faction, falling back to
			// currentIndex.
			int leaderIndex = champions.FindIndex((ChampionVO x) => x.Faction == Singleton<DirectorManager>.Instance.GetLeaderFaction());
			if (leaderIndex == -1)
			{
				leaderIndex = currentIndex;
			}
			// Dismissing the menu reports currentIndex, which keeps the previous leader.
			GenericMenuScreen.ShowWithFaction(LocalizationManager.GetString("eID_COMMON_Choose_leader"), items, new Action(GenericMenuScreen.SetFactionIndex), null, leaderIndex, true, true, delegate
			{
				if (callback != null)
				{
					callback(currentIndex);
				}
			});
		}

		public void UpdateLeaderSelection(List<ChampionVO> champions, int currentIndex)
		{
			// Results are written into the open dialog's view data, so nothing is done without
			// one.
			if (GlobalDialog.CurrentContent == null)
			{
				return;
			}
			ChampionVO leader = champions[currentIndex];
			Dictionary<Difficulty, List<Game.StatValue>> bonusPowerDict = new Dictionary<Difficulty, List<Game.StatValue>>();
			Array values = Enum.GetValues(typeof(Difficulty));
			foreach (object value in values)
			{
				Difficulty difficulty = (Difficulty)value;
				// None is computed as Hard, so the dictionary never holds a None key.
				if (difficulty == Difficulty.None)
				{
					difficulty = Difficulty.Hard;
				}
				// Every other champion of the leader's faction adds its first trait. The leader is
				// excluded by DataKey. Each such champion must have at least one trait.
				List<Game.StatValue> list2 = (from x in champions
				where x.Faction == leader.Faction && x.DataKey != leader.DataKey
				let _traitBonus = x.Traits[0]
				select CalcUtils.GetStatValue((CharacterStats.Stat)_traitBonus.Type, _traitBonus.Flat, _traitBonus.Percentage)).ToList<Game.StatValue>();
				LeaderTraitVO leaderTraitVO = leader.Traits[0];
				// The leader adds one bonus per tier below its Tier, e.g. Tier 3 adds the
				// descriptions for tiers 0, 1 and 2.
				for (int tierIndex = 0; tierIndex < leaderTraitVO.Tier; tierIndex++)
				{
					LeaderTraitDescription leaderTraitDescription = CharacterDatabase.Instance.GetLeaderTraitDescription(leaderTraitVO.Type, tierIndex);
					switch (difficulty)
					{
					case Difficulty.Easy:
						list2.Add(CalcUtils.GetStatValue((CharacterStats.Stat)leaderTraitVO.Type, leaderTraitDescription.BonusEasy.Flat, leaderTraitDescription.BonusEasy.Percentage));
						break;
					case Difficulty.Medium:
						list2.Add(CalcUtils.GetStatValue((CharacterStats.Stat)leaderTraitVO.Type, leaderTraitDescription.BonusMedium.Flat, leaderTraitDescription.BonusMedium.Percentage));
						break;
					case Difficulty.Hard:
						list2.Add(CalcUtils.GetStatValue((CharacterStats.Stat)leaderTraitVO.Type, leaderTraitDescription.BonusHard.Flat, leaderTraitDescription.BonusHard.Percentage));
						break;
					}
				}
				bonusPowerDict[difficulty] = list2;
			}
			// The dictionary is passed by ref, so its contents may change before the totals are
			// computed.
			GameUtils.ModifyLeaderStatistics(leader.Power, leader.Attack, leader.Defense, leader.Health, leader.Tier > 0, leader.LeaderConfig.SkillList, leader.Traits, champions, ref bonusPowerDict);
			// Reset first, so a difficulty with no bonuses reports 0.
			leader.TraitPower.Easy = (leader.TraitPower.Normal = (leader.TraitPower.Hard = 0));
			foreach (KeyValuePair<Difficulty, List<Game.StatValue>> item in bonusPowerDict)
			{
				// Bonuses are grouped by stat type, e.g. attack 10 flat + 5% and attack 20 flat +
				// 0% become one attack entry of 30 flat, 5%.
				GameplayBridge.StatValueView[] array = (from x in item.Value
				group x by x.type).Select(delegate(IGrouping<Game.Stats.Type, Game.StatValue> grp)
				{
					GameplayBridge.StatValueView statValueView = new GameplayBridge.StatValueView();
					statValueView.Type = grp.Key;
					statValueView.Flat = grp.Sum((Game.StatValue p) => p.flat);
					statValueView.Percent = grp.Sum((Game.StatValue p) => p.percentage);
					return statValueView;
				}).ToArray<GameplayBridge.StatValueView>();
				int num2 = 0;
				foreach (GameplayBridge.StatValueView statValueView in array)
				{
					// Each type's value is truncated to int and added to a running total. That
					// total is written after every type, so the last write holds the sum. Medium
					// is stored as Normal.
					int val = (int)GameUtils.Evaluate(statValueView.Type, statValueView.Flat, statValueView.Percent, leader.Power, leader.Attack, leader.Defense, leader.Health);
					num2 += val;
					switch (item.Key)
					{
					case Difficulty.Easy:
						leader.TraitPower.Easy = num2;
						break;
					case Difficulty.Medium:
						leader.TraitPower.Normal = num2;
						break;
					case Difficulty.Hard:
						leader.TraitPower.Hard = num2;
						break;
					}
				}
			}
			GlobalDialog.CurrentContent.GetViewData().SetValue("HAS_STAT_BONUS", leader.GetTraitValue() > 0.0);
			string description = CalcUtils.GetDescriptionForTraitBonus(leader);
			List<UserInterface.GenericMenuVO> dataSource = GlobalDialog.CurrentContent.GetViewData().GetValue<List<UserInterface.GenericMenuVO>>("ice:SuggestionList");
			// Only the row at currentIndex is updated. The suggestion list order must match
			// champions.
			dataSource[currentIndex].DescriptionLabel = description;
		}

		public static readonly Difficulty MaxBlitzDifficulty = Difficulty.Hard;

		private static bool _isCoopEnabled = false;

		private ArenaTableComponent _arenaTableComponent;

		private List<DropTableVO> _dropTableList;

		private static LevelType _levelType = LevelType.Undefined;

		private static string _scenarioID = null;

		private static string _missionID = null;

		private static Difficulty _difficulty = Difficulty.None;

		private DayOfWeek _dungeonDayOfWeek;

		private string _debugLevelToLoad = null;

		private string _debugLevelID = null;

		private Difficulty _debugMissionDifficulty;

		private int _debugDay;
	}
}
