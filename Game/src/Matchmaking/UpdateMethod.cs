namespace Matchmaking
{
    /// <summary>
    /// The values are 0, 1 and 2 in order of declaration, since none is set.
    /// </summary>
    public enum UpdateMethod
    {
        PlayerVsAverageTeam,
        PlayerVsAllIndividuals,
        SameDeltaForEveryTeammate,
    }
}
