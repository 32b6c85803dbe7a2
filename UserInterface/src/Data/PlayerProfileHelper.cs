using System.Collections.Generic;
using Game;
using UserInterface.Bridges.PlayerProfile.VO;

namespace UserInterface.Data
{
    /// <summary>
    /// The names and ids the arena's screens give the profile for the player's teams and champions.
    /// </summary>
    public static class PlayerProfileHelper
    {
        /// <summary>
        /// The name an arena team of that id was kept under before the arena bridge named its teams:
        /// the arena's level type with the id after it ("Arena0").
        /// </summary>
        public static string GetTeamNameForArena(int teamID)
        {
            return LevelType.Arena.ToString() + teamID;
        }

        /// <summary>
        /// The unique id (the profile's id of the hero) of the champion of that id among the
        /// champions; -1 when none of them has it.
        /// </summary>
        public static int GetCharacterIDForChampion(List<ChampionVO> champions, int championID)
        {
            ChampionVO champion = champions.Find(vo => vo.UniqueID == championID);
            return champion == null ? -1 : champion.UniqueID;
        }
    }
}
