/*
 * Event data for a projectile striking an obstacle, adding the struck object to the projectile and
 * launcher that the base event data carries. The launcher fills it in an object initializer when
 * it raises its hit-obstacle event.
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
    /// Projectile has hit an obstacle.
    /// </summary>
    public class SkillProjectileObstacleEventArgs : SkillProjectileEventArgs, IFastAccess
    {
        #region Variables/Properties
        public GameObject Obstacle { set { obstacle = value; } }
        private GameObject obstacle;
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
