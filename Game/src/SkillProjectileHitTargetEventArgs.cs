/*
 * Event data for a projectile hitting a target, adding the struck object to the projectile and
 * launcher that the base event data carries.
 */
using System.Collections.Generic;
using Ixtarex.Aspects;

using Ixtarex.Engine;
using Ixtarex.Util;
using Ixtarex.Templates;
using Ixtarex.Sequences;

namespace Game
{
    /// <summary>
    /// Projectile has hit a target.
    /// </summary>
    public class SkillProjectileHitTargetEventArgs : SkillProjectileEventArgs, IFastAccess
    {
        #region Variables/Properties
        /// <summary>
        /// This is the one member here that can be read back. The launcher may pass a nearby valid
        /// target rather than the projectile's own target.
        /// </summary>
        public GameObject HitObject { set { hitObject = value; } get { return hitObject; } }
        private GameObject hitObject;
        public Vector3 HitPosition { set { } }
        public Vector3 HitNormal { set { } }
        #endregion

        static Dictionary<FastTokenKey, int> __FastAccessMap = new Dictionary<FastTokenKey, int>
        {
        };

        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
    }
}
