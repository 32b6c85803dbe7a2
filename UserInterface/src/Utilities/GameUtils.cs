using System.Collections.Generic;
using Game;
using UserInterface.Bridges.Mission;
using UserInterface.Bridges.Multiplayer;
using UserInterface.Bridges.Multiplayer.VO;
using UserInterface.Managers;

namespace UserInterface.Utilities
{
    /// <summary>
    /// A MOBA team as a flag: none, red or blue.
    /// </summary>
    public enum MobaTeam
    {
        None = 0,
        Red = 1,
        Blue = 2,
    }

    /// <summary>
    /// The game's state and rules as the bridges and screens read them: the local player's MOBA team and its
    /// opponents', the tutorial's state, the missions' modes, the heroes' ranks and classes.
    /// </summary>
    public class GameUtils
    {
        private static readonly GameUtils instance = new GameUtils();

        public static GameUtils GetInstance()
        {
            return instance;
        }

        /// <summary>
        /// The local player's team, by its prefix in the multiplayer bridge's room (none before it has one).
        /// </summary>
        public MobaTeam GetPlayerTeam()
        {
            string prefix = MultiplayerBridge.Instance?.CurrentPlayer?.Prefix;
            return prefix == Faction.TEAM_RED_PREFIX ? MobaTeam.Red : prefix == Faction.TEAM_BLUE_PREFIX ? MobaTeam.Blue : MobaTeam.None;
        }

        /// <summary>
        /// The team the local player faces (none while the player's is unknown).
        /// </summary>
        public MobaTeam GetOpponentTeam()
        {
            MobaTeam team = GetPlayerTeam();
            return team == MobaTeam.Red ? MobaTeam.Blue : team == MobaTeam.Blue ? MobaTeam.Red : MobaTeam.None;
        }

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
