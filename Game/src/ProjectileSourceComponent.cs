using System.Collections.Generic;
using Ixtarex.Engine;

namespace Game
{
    /// <summary>
    /// The source of a character's projectiles: the targets its projectiles leave alone.
    /// </summary>
    [Component("Skills/Projectile Source", false)]
    internal class ProjectileSourceComponent : Component
    {
        /// <summary>
        /// The targets the projectiles ignore.
        /// </summary>
        [Ixtarex.Templates.TemplateIgnore(true)]
        public HashSet<GameObject> IgnoredTargets { get; } = new HashSet<GameObject>();

        /// <summary>
        /// The target is no longer ignored (nothing happens for null or a target not ignored).
        /// </summary>
        public void ForceRemoveIgnoreTarget(GameObject target)
        {
            if (target != null)
                IgnoredTargets.Remove(target);
        }
    }
}
