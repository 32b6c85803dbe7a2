/*
 * One row of the PlayerLevels table: the level, the experience needed for the next, energy caps by
 * string key, and rewards that GetPlayerLevelAllRewards collects by row index.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Game
{
    public class PlayerLevel
    {
        public int Level { get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        public int ExpToNextLevel { get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        public Dictionary<string, int> EnergyCaps { get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        /// <summary>
        /// What reaching this level gives (null: nothing).
        /// </summary>
        public List<LevelRewardData> Rewards { get; set; }
    }
}
