namespace Game
{
    /// <summary>
    /// What a MOBA ping points at and how it is meant: an object or a champion, good (an ally's)
    /// or bad (an enemy's).
    /// </summary>
    public enum MOBAPingType
    {
        ObjectGoodPing,
        ObjectBadPing,
        ChampionGoodPing,
        ChampionBadPing,
    }
}
