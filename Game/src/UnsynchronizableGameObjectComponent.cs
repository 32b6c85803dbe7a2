using System.Collections.Generic;

namespace Game
{
    /// <summary>
    /// Holds no state or behaviour, and is kept when running headless.
    /// </summary>
    [Ixtarex.Engine.KeepInHeadlessModeAttribute(true)]
    [Ixtarex.Engine.ComponentAttribute("Network/UnsynchronizableGameObject")]
    public class UnsynchronizableGameObjectComponent : Ixtarex.Engine.Component, Ixtarex.Aspects.IFastAccess
    {
        //this component doesn't require OnCreate, unless auto creating owner components (e.g. network components)

        // Fast access

        private static Dictionary<Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;

        /// <summary>
        /// There are no settable members, so every token is ignored.
        /// </summary>
        void Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
    }
}
