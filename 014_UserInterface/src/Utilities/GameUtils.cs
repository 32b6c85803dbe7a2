using System.Collections.Generic;
using Game;
using UserInterface.Bridges.Mission;
using UserInterface.Managers;

namespace UserInterface.Utilities
{
    /// <summary>
    /// The game's rules the bridges and screens share: the tutorial's state, the missions' modes,
    /// the heroes' ranks and classes.
    /// </summary>
    public static class GameUtils
    {
        /// <summary>
        /// Whether a tutorial runs now.
        /// </summary>
        public static bool IsTutorial
        {
            get { return TutorialManager.Instance?.CurrentTutorial != null; }
        }

        /// <summary>
        /// Whether the mission played last is played in bravery mode: against the clock (a time
        /// trial), where no arena score counts.
        /// </summary>
        public static bool IsBraveryMissionMode()
        {
            return RootManager.Instance?.Profile?.PreMissionState?.LevelType == LevelType.TimeTrial;
        }

        /// <summary>
        /// A hero rank's name: its string id by the rank's number.
        /// </summary>
        public static string GetRankName(int rank)
        {
            return LocalizationManager.GetString("IDS_RANK_" + rank);
        }

        /// <summary>
        /// The tier within its rank that a rank (a hero's stars) shows: one a star.
        /// </summary>
        public static int GetRankTierNum(int rank)
        {
            return rank;
        }

        /// <summary>
        /// Whether the hero of that id is a support (its class in the game's tables).
        /// </summary>
        public static bool IsChampionSupport(string heroId)
        {
            return RootManager.Instance?.Profile?.GameDatabase?.GetHeroDefinition(heroId)?.CharacterClass == CharacterComponent.CharClass.Support;
        }

        /// <summary>
        /// The mission's name in the logs: its level type, scenario and mission.
        /// </summary>
        public static string ComputeMissionLogName(MissionBridge missionBridge)
        {
            var mission = missionBridge.CurrentSubMission;
            return mission.LevelType + "_" + mission.Scenario + "_" + mission.Mission;
        }

        /// <summary>
        /// The team's slots with the summon slot (the empty ones) left out: the heroes it fights with.
        /// </summary>
        public static List<int> ReturnRightSummonSlot(List<int> team)
        {
            return team == null ? new List<int>() : team.FindAll(id => id != UserInterface.Bridges.Bridge.UNASSIGNED_INDEX);
        }
    }
}
