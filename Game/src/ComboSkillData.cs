namespace Game
{
    /// <summary>
    /// One skill of a saved guild-war enemy's combo: the skill's id.
    /// </summary>
    public class ComboSkillData
    {
        public string SkillName { get; set; }
    }
}
