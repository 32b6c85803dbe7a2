namespace Game
{
    /// <summary>
    /// The hero action a hero achievement counts (HeroAchievementData.ActionType).
    /// </summary>
    public enum HeroActionType
    {
        Awaken,
        Evolve,
        PowerUp,
        SkillUp
    }
}
