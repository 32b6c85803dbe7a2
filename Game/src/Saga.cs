namespace Game
{
    /// <summary>
    /// The saga a champion comes from (BaseHeroData.Saga); no caller names a member yet.
    /// </summary>
    public enum Saga
    {
    }
}
