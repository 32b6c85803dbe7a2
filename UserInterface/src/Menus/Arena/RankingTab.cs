namespace UserInterface.Menus.Arena
{
    /// <summary>
    /// A sub-tab of the arena's ranking tab.
    /// </summary>
    public enum RankingTab
    {
    }
}
