namespace Game
{
    /// <summary>
    /// The research-specific result of a building level-up (ResearchLevelUpResponse.SubStatus).
    /// No caller names a member yet.
    /// </summary>
    public enum ResearchLevelUpResult
    {
    }
}
