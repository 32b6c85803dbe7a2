namespace Game
{
    /// <summary>
    /// What a character plays before it spawns: nothing, or one of its skills (IPreSpawnAnimationData.SkillIndex).
    /// </summary>
    public enum PreSpawnAnimation
    {
        None,
        Skill,
    }
}
