namespace Game
{
    /// <summary>
    /// When a hero's leader trait applies (HeroData.LeaderTraitCondition); no caller names a member yet.
    /// </summary>
    public enum LeaderTraitCondition
    {
    }
}
