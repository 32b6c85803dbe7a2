namespace Game
{
    /// <summary>
    /// The skill selector a character uses: its name is the skill set the character's skill
    /// manager switches to (SkillManagerComponent.UseSelector).
    /// </summary>
    public class SkillSelection
    {
        public string SelectorName { get; set; }
    }
}
