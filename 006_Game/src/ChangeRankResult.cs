using Ixtarex.OnlinePlatform;

namespace Game
{
    /// <summary>
    /// Outcome of a rank change. NewRank stays default(ClanHierarchy), which names no rank, until set.
    /// </summary>
    internal class ChangeRankResult
    {
        private bool success = false;
        private ClanHierarchy newRank = default(ClanHierarchy);

        public bool Success { set { success = value; } get { return success; } }
        public ClanHierarchy NewRank { set { newRank = value; } get { return newRank; } }
    }
}
