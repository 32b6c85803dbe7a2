using Ixtarex.Engine;

namespace Game
{
    /// <summary>
    /// Filled through an object initializer. Both properties stay writable after creation.
    /// </summary>
    public class SkillCooldownChangedEventArgs : SkillEventArgs
    {
        public Ixtarex.Engine.GameObject Inflictor { get; set; }
        public float AddedCooldown { get; set; }
        /// <summary>
        /// The skill whose cooldown changed.
        /// </summary>
        public SkillComponent Skill { get; set; }
    }
}
