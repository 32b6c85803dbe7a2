namespace UserInterface.Bridges.Tutorial
{
    /// <summary>
    /// How much of a tutorial shows: all of it (it can't be skipped), only its hints, or nothing.
    /// </summary>
    public enum TutorialMode
    {
        All,
        HintOnly,
        Hidden
    }
}
