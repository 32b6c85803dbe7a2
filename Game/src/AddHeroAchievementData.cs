namespace Game
{
    /// <summary>
    /// Data of an add-hero achievement: the element and minimum star a new hero must have (null: any).
    /// </summary>
    public class AddHeroAchievementData : AchievementData
    {
        public Element? HeroElement { get; set; }

        public int? HeroStarMin { get; set; }
    }
}
