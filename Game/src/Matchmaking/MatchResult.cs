namespace Matchmaking
{
    /// <summary>
    /// Win and Lose share the values 0 and 1 with Team1Win and Team2Win.
    /// </summary>
    public enum MatchResult
    {
        Team1Win,
        Team2Win,
        Draw,
        Win = 0,
        Lose = 1
    }
}
