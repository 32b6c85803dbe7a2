namespace Game
{
    /// <summary>
    /// The kind of level a mission is played in; its name also keys the profile's scenario lists.
    /// Undefined matches every kind where a filter takes one.
    /// </summary>
    public enum LevelType
    {
        Undefined,
        Story,
        Arena,
        TimeLimit,
        TimeTrial,
        MOBA,
        TOWER,
        DUNGEON,
    }
}
