using Ixtarex.Engine;

namespace Game
{
    /// <summary>
    /// The hit reactions that override a character's animation now (hit face, knockback,
    /// knockdown), set by whatever plays them.
    /// </summary>
    class CharacterAnimationOverrideComponent : Component
    {
        public bool HasHitFace { get; set; }

        public bool HasKnockback { get; set; }

        public bool HasKnockdown { get; set; }
    }
}
