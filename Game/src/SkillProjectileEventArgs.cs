using System.Collections.Generic;
using Ixtarex.Aspects;

using Ixtarex.Engine;
using Ixtarex.Util;
using Ixtarex.Templates;
using Ixtarex.Sequences;

namespace Game
{
    /// <summary>
    /// Launch projectile event arguments.
    /// </summary>
    public class SkillProjectileEventArgs : SkillEventArgs, IFastAccess
    {
        #region Properties
        /// <summary>
        /// Set-only; SkillProjectileLauncherComponent writes it through object initializers.
        /// </summary>
        public GameObject Projectile { set { projectile = value; } }
        private GameObject projectile;
        /// <summary>
        /// The projectile launcher that raised the event; set the same way.
        /// </summary>
        public Component SkillComponent { set { skillComponent = value; } }
        private Component skillComponent;
        #endregion

        static Dictionary<FastTokenKey, int> __FastAccessMap = new Dictionary<FastTokenKey, int>
        {
        };

        /// <summary>
        /// Ignores every token, so these arguments are filled only through the property setters.
        /// </summary>
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
    }
}
