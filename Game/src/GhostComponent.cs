using Ixtarex.Engine;
using Ixtarex.Sequences;

namespace Game
{
    /// <summary>
    /// The state of a dying character while its killing damage waits for the server's approval.
    /// A character whose ghost is ReadyToDie is no longer listed as visible
    /// (VisibilityProviderComponent).
    /// </summary>
    [Scriptable]
    internal class GhostComponent : Component
    {
        public enum DamageProcessingState
        {
            None,
            ReadyToDie
        }

        public DamageProcessingState DamageapprovalStatus { get; set; }
    }
}
