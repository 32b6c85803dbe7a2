using Ixtarex.Engine;

namespace Game
{
    /// <summary>
    /// Gives the target selected by the skill that holds this object: what the skill's effects
    /// (its visual effects, its variable context) take as their target.
    /// </summary>
    class SelectorComponent : Component
    {
        /// <summary>
        /// The object of the target the nearest skill above has selected, or null when it has none.
        /// </summary>
        public GameObject Target
        {
            get
            {
                SkillComponent skill = GameObject.GetNearestComponent<SkillComponent>();
                return skill != null && skill.targetCharacter != null ? skill.targetCharacter.GameObject : null;
            }
        }
    }
}
