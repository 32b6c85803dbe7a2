/*
 * Declares a scene component tagged with a scripting path; its fast-access setter handles no
 * token, and its write-only Color property discards whatever is assigned.
 */
using System.Collections.Generic;

using Newtonsoft.Json;
using Ixtarex.Engine;
using Ixtarex.Aspects;
using Ixtarex.Logs;

namespace Game
{
    [Component("Scripting/Room Definition", hidden: false)]
    public class RoomDefinitionComponent : Component
        , IFastAccess                         
    {
        #region IFastAccess

        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            switch (token)
            {
                default:
                    // The switch has no cases, so every token lands here and passes false to
                    // Log.Assert.
                    Log.Assert(false, ToString());
                    break;
            }
        }
        static Dictionary<FastTokenKey, int> __FastAccessMap;

        #endregion

        public Color Color
        {
            set
            {
            }
        }
    }
}
