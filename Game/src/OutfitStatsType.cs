namespace Game
{
    /// <summary>
    /// A stat of an outfit, weighted in the battle rating (MetaComponent); no caller names a member yet.
    /// </summary>
    public enum OutfitStatsType
    {
    }
}
