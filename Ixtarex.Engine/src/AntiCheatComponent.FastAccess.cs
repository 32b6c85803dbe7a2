/*
 * Gives AntiCheatComponent its IFastAccess members: a per-type static token map and an explicit
 * SetFastValue that does nothing.
 */
using System.Collections.Generic;

namespace Ixtarex.Engine
{
    #region Auto-generated: Fast Accessors
    public partial class AntiCheatComponent
    {
        private static global::System.Collections.Generic.Dictionary<global::Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;
        void global::Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value) { }
    }
    #endregion
}
