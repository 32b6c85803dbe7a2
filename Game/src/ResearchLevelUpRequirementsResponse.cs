namespace Game
{
    /// <summary>
    /// Whether a building can go up a level, and the row of the level it would reach.
    /// </summary>
    public class ResearchLevelUpRequirementsResponse : UserInterfaceRequestResponse
    {
        public BuildingLevel LevelUpRequirements { get; set; }
    }
}
