namespace Game
{
    /// <summary>
    /// Data of a hero achievement: the hero action it counts and the filters on the hero (null: any).
    /// </summary>
    public class HeroAchievementData : AchievementData
    {
        public int? HeroStarMin { get; set; }

        public int? HeroStarNew { get; set; }

        public Element? HeroElement { get; set; }

        public string HeroClass { get; set; }

        public string HeroItemId { get; set; }

        public HeroActionType ActionType { get; set; }
    }
}
