/*
 * Lets the UI load the hub and start, replay and claim missions, and passes mode unlock and
 * exposure flags on to MissionManager's per-mode and per-scenario info. The level being played is
 * kept in static fields shared by every instance: SetCurrentLevel and UnlockMode write them, and
 * the mission-completed analytics read them when a claim succeeds. At most one MissionBridge is
 * held, and each start or replay destroys the previous one before building the next. Loading the
 * hub also installs the handler the application calls when resuming a saved state fails.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Game;
using Ixtarex.Engine.UI.Diagnostics;
using UserInterface.Bridges.Mission;
using UserInterface.Bridges.Mission.VO;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Controls.GenericAlert;
using Ixtarex.Engine;
using UserInterface.Managers;

namespace UserInterface.Bridges.Gameplay
{
	public partial class GameplayBridge : Bridge
	{
		/// <summary>
		/// Pairs a stat type with a flat amount and a percent amount.
		/// </summary>
		private class StatValueView
		{
			public Stats.Type Type { get; set; }

			public float Flat { get; set; }

			public float Percent { get; set; }
		}

		/// <summary>
		/// Null when there is no root manager or no bridge of this type is registered.
		/// </summary>
		public static GameplayBridge Instance { get { return UserInterface.Managers.RootManager.Instance?.BridgesByType.GetValueOrDefault(typeof(GameplayBridge)) as GameplayBridge; } }

		/// <summary>
		/// The tutorial the gameplay runs (none once it is disabled).
		/// </summary>
		public GameplayTutorialType TutorialType { get; set; }

		/// <summary>
		/// The gameplay's switches the server sets for the client (SGV).
		/// </summary>
		public GameplayVariables SGV { get; } = new GameplayVariables();

		public class GameplayVariables
		{
			/// <summary>
			/// Whether the first-time path (the D path) leads the player's MOBA progression.
			/// </summary>
			public bool UseDPath { get; set; }

			/// <summary>
			/// Whether the match's new result screen is on (the mode buttons then play their result clips), as
			/// the client configuration sets it.
			/// </summary>
			public bool EnabledNewResultScreen
			{
				// Read from the client configuration on each access, with false passed as the
				// default.
				get { return UserInterface.Managers.RootManager.Instance.Config.GetBool("EnabledNewResultScreen", false); }
			}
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

		/// <summary>
		/// Static, so the switch is shared by every instance of the bridge.
		/// </summary>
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
		/// The four static level fields hold the level being played. They start as Undefined, null,
		/// null and None until SetCurrentLevel or UnlockMode writes them.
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

		/// <summary>
		/// Replaced, never reused: PlayLevel, ReplayLevel and PlayArenaLevel each destroy the
		/// current one first.
		/// </summary>
		public MissionBridge MissionBridge { get; private set; }

		public bool IsLevelValid { get; }

		public override void Destroy()
		{
			// The held mission bridge is the only thing this bridge tears down.
			if (this.MissionBridge != null)
			{
				this.MissionBridge.Destroy();
			}
		}

		public void LoadHUB()
		{
			// Installed on each hub load, so a failed resume shows the alert built in
			// ResumeFailure.
			GameApplication.Instance.OnResumeFailure = new Action(this.ResumeFailure);
			// The hub is the game's default level, its definition's first, set as the current level
			// before it plays; once it is in, LoadHUBCallback hears how its load went.
			this.SetCurrentLevel(new LevelDescriptor { LevelPath = World.FIRST_LEVEL });
			// ExecuteSynchronously runs the continuation on the thread that completes the load. A
			// faulted load becomes ServerError true with the exception's message, and a completed
			// one becomes false with a null message.
			GameApplication.Instance.World.LoadLevelAsync(World.FIRST_LEVEL).ContinueWith(load => this.LoadHUBCallback(new LoadLevelTransactionResult { ServerError = load.IsFaulted, ErrorMessage = load.Exception?.Message }), System.Threading.Tasks.TaskContinuationOptions.ExecuteSynchronously);
		}

		private void ResumeFailure()
		{
			// The alert has an empty body and one OK button, and pressing it loads the first level
			// again through ResumeFailCallback.
			GenericAlert.ShowSingleButton(LocalizationManager.GetString("eID_GENERICALERT_SAVED_STATE_DELETED_TITLE"), "", LocalizationManager.GetString("eID_GENERICALERT_Button_OK"), this.ResumeFailCallback);
		}

		private void ResumeFailCallback(object sender, PopUpAnswer args)
		{
			GameApplication.Instance.World.LoadLevelAsync(World.FIRST_LEVEL);
		}

		private void LoadHUBCallback(LoadLevelTransactionResult obj)
		{
			// The result is not read, so both events are sent whether the load faulted or not.
			Ixtarex.DeltaDNA.DeltaDNASdk.SendEvent("ENTER_HUB", new Dictionary<string, object> { { "step", "Start" }, { "source", "Login" } });
			// ENTER_FIRST_HUB is recorded on every HUB load.
			Ixtarex.DeltaDNA.DeltaDNASdk.SendEvent("ENTER_FIRST_HUB", new Dictionary<string, object>());
		}

		public void PlayLevel(Action<StartMissionResult> callback, List<int> teamIDs = null, string friendRep = null, LevelType? levelType = null, string scenarioID = "unassigned", string missionID = "unassigned", Difficulty difficulty = Difficulty.None, int leaderTraitIdx = -1, MissionRedirection? redirection = null, bool useSpeedStone = false, bool isAutoReplay = false)
		{
			if (this.MissionBridge != null)
			{
				this.MissionBridge.Destroy();
			}
			// Scenario and mission default to "unassigned" and reach the MissionBridge unchanged;
			// levelType stays null unless a value is given.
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
			// An arena start sends the loadout as the team list and puts the opponent id where
			// PlayLevel passes null. It uses no level type, no speed stone and no auto replay.
			this.MissionBridge = new MissionBridge(callback, loadout, null, null, "unassigned", "unassigned", Difficulty.None, 0, oppFedId, leaderTraitIdx, redirection, false, false, null, -1);
		}

		public void SetCurrentLevel(LevelDescriptor levelDescriptor)
		{
			// The descriptor's fields are copied as they are. LoadHUB passes a descriptor with
			// only LevelPath set, so the statics take that descriptor's default values.
			GameplayBridge.LevelType = levelDescriptor.LevelType;
			GameplayBridge.ScenarioID = levelDescriptor.Scenario;
			GameplayBridge.MissionID = levelDescriptor.Mission;
			GameplayBridge.Difficulty = levelDescriptor.Difficulty;
		}

		public void UnlockMode(LevelType levelType, Action<UserInterfaceRequestResponse> callback)
		{
			// Points the current level at the mode alone and clears scenario, mission and
			// difficulty.
			GameplayBridge.LevelType = levelType;
			GameplayBridge.ScenarioID = null;
			GameplayBridge.MissionID = null;
			GameplayBridge.Difficulty = Difficulty.None;
		}

		public void UnlockMode(int numMissions, LevelType? levelType = null)
		{
			// For the tower, a locked tower is unlocked by starting a tower level with an empty
			// callback, and an unlocked one needs nothing. In both cases the tournament unlock is
			// skipped.
			if (levelType == LevelType.TOWER)
			{
				if (!MissionManager.Instance.GetInfo(levelType.Value, null, null, Difficulty.None).IsUnlocked())
				{
					this.PlayLevel(delegate(StartMissionResult result)
					{
					}, null, null, new LevelType?(LevelType.TOWER), "unassigned", "unassigned", Difficulty.None, -1, null, false, false);
				}
				return;
			}
			// Any other type, null included, goes to the manager's tournament unlock.
			MissionManager.Instance.UnlockTournament(levelType);
		}

		public void ClearUnlockable(LevelType levelType, string scenarioId = "")
		{
			MissionManager instance = MissionManager.Instance;
			// A Story scenario sets its attempted index to its last mission: scenario "S1" with
			// LastMissionIndex 5 gets 5. Any other mode, or Story without a scenario id, sets the
			// mode-wide info's index to 1.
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
			MissionManager instance = MissionManager.Instance;
			foreach (MissionVO missionVO in scenario.Missions)
			{
				MissionManager.Info missionInfo = instance.GetInfo(scenario.LevelType, scenario.ScenarioID, missionVO.Mission, Difficulty.None);
			}
		}

		public void FillDifficultyChampionVO(DifficultyVO difficulty)
		{
			MissionManager instance = MissionManager.Instance;
		}

		public void SetDifficultyExposed(LevelType levelType, string scenarioID, Difficulty _difficulty)
		{
			MissionManager instance = MissionManager.Instance;
			// The mode-wide info is used, and scenarioID plays no part in choosing it.
			MissionManager.Info info = instance.GetInfo(levelType, null, null, Difficulty.None);
			info.SetDifficultyExposed(_difficulty);
		}

		public void SetLootTableExposed(LevelType levelType, string scenarioID)
		{
			MissionManager instance = MissionManager.Instance;
			MissionManager.Info info = instance.GetInfo(levelType, scenarioID, null, Difficulty.None);
			// The scenario's last mission index is stored as how far its loot table has been
			// exposed.
			info.LootTableExposed = info.LastMissionIndex;
		}

		public void SetNewDailyDungeonAsExposed()
		{
			MissionManager instance = MissionManager.Instance;
			// With no current daily dungeon the name is null, which is the same scenario argument
			// the mode-wide lookups here pass.
			MissionManager.Info info = instance.GetInfo(LevelType.DUNGEON, MissionManager.Instance.CurrentDailyDungeon?.Name, null, Difficulty.None);
			info.LootTableExposed = 1;
		}

		public void SetNewMonthlyTowerAsExposed()
		{
			LevelDescriptor currentTower = MissionManager.Instance.CurrentTower;
			MissionManager.Info info = MissionManager.Instance.GetInfo(currentTower.LevelType, currentTower.Scenario, currentTower.Mission, currentTower.Difficulty, null);
			info.LootTableExposed = 1;
			// The DUNGEON counter is synced once the tower has been marked.
			NotificationsManager.Instance.SyncNotificationCounter(NotificationType.DUNGEON, null);
		}

		public void AddScenarioMissionHistory(LevelType levelType, string scenarioID, string missionID, Difficulty difficulty)
		{
			MissionManager.Instance.GetInfo(levelType, scenarioID, missionID, difficulty);
		}

		public void ClaimMissionRewards(Action<ClaimScenarioMissionResult> callback, LevelType? levelType = null, string scenarioID = "unassigned", string missionID = "unassigned", Difficulty difficulty = Difficulty.None)
		{
			PlayerProfile.ClaimScenarioMission(scenarioID, missionID, difficulty, delegate(ClaimScenarioMissionResult result)
			{
				// Only a successful claim refreshes the inventory and logs missionCompleted. The
				// callback, when one is given, receives every result.
				if (result.SubStatus == ClaimScenarioMissionStatus.Success)
				{
					((PlayerProfileBridge)Root.BridgesByType[typeof(PlayerProfileBridge)]).RefreshInventory(false, null);
					// The statics are read when the claim answers, so they describe whatever level
					// SetCurrentLevel had set by that time.
					ScenarioEventLogData logData = this.BuildScenarioEventLogData();
					// Without a TutorialManager the stage number is logged as 255.
					TutorialManager tutorialManager = TutorialManager.Instance;
					Ixtarex.DeltaDNA.DeltaDNASdk.SendEvent("missionCompleted", new Dictionary<string, object>
					{
						{ "tutorialV4StageNo", (tutorialManager != null) ? tutorialManager.CurrentStepIndex : 255 },
						{ "levelType", logData.LevelType.ToString() },
						{ "scenarioID", logData.ScenarioID },
						{ "missionID", logData.MissionID },
						{ "difficulty", logData.Difficulty.ToString() },
					});
				}
				if (callback != null)
				{
					callback(result);
				}
			});
		}

		/// <summary>
		/// The level being played (as SetCurrentLevel set it), for the mission analytics.
		/// </summary>
		private ScenarioEventLogData BuildScenarioEventLogData()
		{
			return new ScenarioEventLogData { LevelType = GameplayBridge.LevelType, ScenarioID = GameplayBridge.ScenarioID, MissionID = GameplayBridge.MissionID, Difficulty = GameplayBridge.Difficulty };
		}

		private void BuildDropTableList()
		{
			// The list is reset first, so it is never stale.
			this._dropTableList = new List<DropTableVO>();
		}

		public void ChooseLeaderFromLoadout(List<ChampionVO> champions, int currentIndex, Action<int> callback)
		{
		}

		public void UpdateLeaderSelection(List<ChampionVO> champions, int currentIndex)
		{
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
