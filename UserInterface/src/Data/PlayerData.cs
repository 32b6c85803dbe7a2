using System.Collections.Generic;

namespace UserInterface.Data
{
    /// <summary>
    /// What the arena's screens keep of the player's choices while the program runs: the arena team
    /// picked for attacks (the first until another is picked) and the one last saved as the defence.
    /// </summary>
    public static class PlayerData
    {
        /// <summary>
        /// Flags the screens raise for the rest of the run, by key (the leader skill shown).
        /// </summary>
        public static readonly Dictionary<string, bool> TempPlayerData = new Dictionary<string, bool>();
        public const string TempLeaderSkillKey = "LeaderSkill";

        private static int selectArenaPlayerTeamID;
        private static int arenaDefencePlayerTeamID;

        /// <summary>
        /// The index of the arena team the player attacks with.
        /// </summary>
        public static int GetSelectArenaPlayerTeamID()
        {
            return selectArenaPlayerTeamID;
        }

        /// <summary>
        /// Keeps the index of the team the player saved as the arena's defence.
        /// </summary>
        public static void SaveArenaDefencePlayerTeamID(int teamID)
        {
            arenaDefencePlayerTeamID = teamID;
        }
    }
}
