using Ixtarex.Engine;

namespace Game
{
    /// <summary>
    /// Put on a skill's spawned effect: the target the effect plays for. prePool tells that the
    /// skill effects pre-pool their instances (set once a pre-pool condition held).
    /// </summary>
    class VfxTriggerComponent : Component
    {
        public static bool prePool;

        /// <summary>
        /// The object the effect plays for (its skill's selected target).
        /// </summary>
        public GameObject target;
    }
}
