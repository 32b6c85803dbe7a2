namespace Game
{
    /// <summary>
    /// The universe a champion comes from (BaseHeroData.Universe); no caller names a member yet.
    /// </summary>
    public enum Universe
    {
    }
}
