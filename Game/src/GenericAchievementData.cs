namespace Game
{
    /// <summary>
    /// Data of a generic achievement: the key of the generic event it counts.
    /// </summary>
    public class GenericAchievementData : AchievementData
    {
        public string AchievementKey { get; set; }
    }
}
