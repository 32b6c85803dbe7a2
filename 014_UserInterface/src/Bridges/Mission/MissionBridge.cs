using System;
using System.Collections.Generic;
using Game;
using UserInterface.Bridges.Mission.VO;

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
                PlayerProfile.StartMission(levelType.GetValueOrDefault(), scenarioID, missionID, difficulty, teamIDs, friendRep, leaderTraitIdx, callback, redirection.GetValueOrDefault(), false, useSpeedStone, isAutoReplay);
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
