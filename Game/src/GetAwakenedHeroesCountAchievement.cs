namespace Game
{
    /// <summary>
    /// Data of a goal achievement met by TargetCount awakened heroes at MinHeroLevel (and MinHeroStar when above 0).
    /// </summary>
    public class GetAwakenedHeroesCountAchievement : AchievementData
    {
        public int TargetCount { get; set; }

        public uint MinHeroLevel { get; set; }

        public uint MinHeroStar { get; set; }
    }
}
