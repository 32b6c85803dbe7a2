namespace UserInterface.Menus.MOBA
{
    /// <summary>
    /// The MOBA lobby's tabs, in their order: the rankings and the rewards of the leagues.
    /// </summary>
    public enum MobaTab
    {
        Ranking,
        Rewards,
    }
}
