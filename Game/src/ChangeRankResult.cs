/*
 * Holds the outcome of a clan rank change: a success flag, false until set, and the new rank,
 * ClanHierarchy.Default until set.
 */
using Ixtarex.OnlinePlatform;

namespace Game
{
    internal class ChangeRankResult
    {
        private bool success = false;
        private ClanHierarchy newRank = ClanHierarchy.Default;

        public bool Success { set { success = value; } get { return success; } }
        public ClanHierarchy NewRank { set { newRank = value; } get { return newRank; } }
    }
}
