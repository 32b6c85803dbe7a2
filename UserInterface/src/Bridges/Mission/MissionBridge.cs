using System;
using System.Collections.Generic;
using Game;
using UserInterface.Bridges.Mission.VO;
using UserInterface.Utilities;
using Ixtarex.Engine;

namespace UserInterface.Bridges.Mission
{
    /// <summary>
    /// Bridge to the mission being played (GameplayBridge.MissionBridge); the debug tabs and the
    /// adventure menu hold one.
    /// </summary>
    public class MissionBridge : Bridge
    {
        /// <summary>
        /// A bridge that starts nothing (the result screen's), on the root being set up.
        /// </summary>
        public MissionBridge()
        {
        }

        /// <summary>
        /// Starts the mission through the player's profile: an arena mission when an opponent is
        /// named, else the mission of that level type, scenario and difficulty. The callback gets
        /// the profile's start result. The day and the revenge opponent are taken as the callers pass
        /// them; the profile's start takes neither.
        /// </summary>
        public MissionBridge(Action<StartMissionResult> callback, List<int> teamIDs, string friendRep, LevelType? levelType, string scenarioID, string missionID, Difficulty difficulty, int day, string oppFedId, int leaderTraitIdx, MissionRedirection? redirection, bool useSpeedStone, bool isAutoReplay, object revengeOpponent, int revengeId)
        {
            if (oppFedId != null)
                PlayerProfile.StartArenaMission(teamIDs, oppFedId, leaderTraitIdx, callback, redirection.GetValueOrDefault(), false, revengeId != UNASSIGNED_INDEX, revengeId);
            else
            {
                // The energy the start spends is kept for the mission (a replay asks for it).
                int before = TotalEnergy();
                PlayerProfile.StartMission(levelType.GetValueOrDefault(), scenarioID, missionID, difficulty, teamIDs, friendRep, leaderTraitIdx, result =>
                {
                    if (!result.ServerError)
                        energySpent[scenarioID + "/" + missionID] = before - TotalEnergy();
                    callback?.Invoke(result);
                }, redirection.GetValueOrDefault(), false, useSpeedStone, isAutoReplay);
            }
        }

        /// <summary>
        /// Starts again the mission the profile started last, with the same team.
        /// </summary>
        public static MissionBridge StartMissionReplay(Action<StartMissionResult> callback, bool isAutoReplay)
        {
            MissionState last = UserInterface.Managers.RootManager.Instance.Profile.PreMissionState;
            return new MissionBridge(callback, last.CurrentTeam, null, last.LevelType, last.Scenario, last.Mission, last.Difficulty, 0, null, UNASSIGNED_INDEX, null, false, isAutoReplay, null, UNASSIGNED_INDEX);
        }

        /// <summary>
        /// The result of the player-against-player mission played last (null for none).
        /// </summary>
        public MissionPvpResult PvpMissionResult { get; set; }

        /// <summary>
        /// The mission the profile started last (one without level data when it started none).
        /// </summary>
        public MissionVO CurrentSubMission
        {
            get
            {
                MissionState state = PlayerProfile.PreMissionState;
                return state == null ? new MissionVO() : new MissionVO(new LevelData { LevelType = state.LevelType, Scenario = state.Scenario, Mission = state.Mission });
            }
        }

        /// <summary>
        /// Whether the mission played is the tutorial's: a story mission while a tutorial runs.
        /// </summary>
        public bool IsTutorialTSN
        {
            get { return GameUtils.IsTutorial && CurrentSubMission.LevelType == LevelType.Story; }
        }

        /// <summary>
        /// Whether the mission played has a mission after it in its scenario.
        /// </summary>
        public bool HasNextMission
        {
            get
            {
                MissionVO current = CurrentSubMission;
                if (current.Scenario == null)
                    return false;
                MissionVO[] missions = GetScenarioVO(current.Scenario).Missions;
                int index = Array.FindIndex(missions, mission => mission.Mission == current.Mission);
                return index >= 0 && index < missions.Length - 1;
            }
        }

        /// <summary>
        /// Whether missions of that type are played against other players.
        /// </summary>
        public bool IsMultiplayerMission(LevelType levelType)
        {
            return levelType == LevelType.Arena || levelType == LevelType.MOBA;
        }

        /// <summary>
        /// Whether missions of that type set the player against one other player.
        /// </summary>
        public bool IsFaceToFaceMission(LevelType levelType)
        {
            return levelType == LevelType.Arena;
        }

        /// <summary>
        /// The energy the mission's last start spent (for that team): false when none is known.
        /// </summary>
        public bool GetRequiredEnergy(List<int> team, out int energyCost)
        {
            MissionVO mission = CurrentSubMission;
            energyCost = LastEnergySpent(mission.Scenario, mission.Mission);
            return energyCost > 0;
        }

        /// <summary>
        /// The energy the last start of that mission spent (0 when none is known).
        /// </summary>
        public static int LastEnergySpent(string scenarioID, string missionID)
        {
            int spent;
            return energySpent.TryGetValue(scenarioID + "/" + missionID, out spent) ? spent : 0;
        }

        /// <summary>
        /// Starts that mission again with the team; started hears whether the game server started it.
        /// </summary>
        public void StartMission(MissionVO mission, List<int> team, bool isReplay, Action<bool> started)
        {
            StartMissionWithSameCharacters(mission, team, result => started?.Invoke(!result.ServerError));
        }

        /// <summary>
        /// Starts that mission with the same team; the callback gets the profile's start result.
        /// </summary>
        public void StartMissionWithSameCharacters(MissionVO mission, List<int> team, Action<StartMissionResult> callback)
        {
            new MissionBridge(callback, team, null, mission.LevelType, mission.Scenario, mission.Mission, PlayerProfile.PreMissionState?.Difficulty ?? Difficulty.Normal, 0, null, UNASSIGNED_INDEX, null, false, false, null, UNASSIGNED_INDEX);
        }

        /// <summary>
        /// The missions the player can play now (the played mission's scenario, as the profile
        /// holds it) go to the bridge's listeners.
        /// </summary>
        public void RequestPlayableMissionList()
        {
            MissionVO current = CurrentSubMission;
            if (current.Scenario != null)
                SendMessage("playableMissionList", GetScenarioVO(current.Scenario));
        }

        /// <summary>
        /// The energy each mission's last start spent, by scenario and mission.
        /// </summary>
        private static readonly Dictionary<string, int> energySpent = new Dictionary<string, int>();

        private int TotalEnergy()
        {
            int total = 0;
            foreach (string id in GameApplication.Instance.GameDefinition.GetComponent<MetaComponent>(true)?.EnergyTypes ?? new List<string>())
                total += PlayerProfile.GetEnergyAmount(id);
            return total;
        }

        /// <summary>
        /// The scenario of that name as the profile holds it, for the adventure map: a mission VO
        /// for each of its missions, unlocked and completed (stars won) at the difficulty the
        /// profile holds it at.
        /// </summary>
        public ScenarioVO GetScenarioVO(string scenarioID)
        {
            AllScenarios.Scenario scenario = PlayerProfile.GetScenarioCategory(scenarioID).Get(scenarioID);
            List<MissionVO> missions = new List<MissionVO>();
            foreach (AllScenarios.Scenario.MissionData mission in scenario.Missions)
            {
                MissionVO vo = new MissionVO { Scenario = scenarioID, Mission = mission.MissionID, Unlocked = new bool[(int)Difficulty.Count], IsCompleted = new bool[(int)Difficulty.Count] };
                vo.Unlocked[(int)mission.MissionDifficulty] = mission.MissionIsUnlocked;
                vo.IsCompleted[(int)mission.MissionDifficulty] = mission.StarsCount > 0;
                missions.Add(vo);
            }
            return new ScenarioVO(Root) { ScenarioID = scenarioID, Missions = missions.ToArray(), MissionCount = missions.Count, IsCleared = scenario.Completed };
        }
    }
}
