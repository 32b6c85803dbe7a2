namespace Game
{
    /// <summary>
    /// A gacha's free-summon state as the profile hands it to the GachaComponent: the gacha's id, the
    /// free rewards left unclaimed, and when the free summon was last used (2147483647 when it
    /// is used up or the gacha has no free summon, 0 when it is available).
    /// </summary>
    public class GachaHistoryInfo
    {
        public int iGachaId;
        public int iUnclaimedFreeReward;
        public uint iLastUsedFreeRewardTime;
    }
}
