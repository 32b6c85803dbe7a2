/*
 * Adds no settings to the base tag lightmap component, so it keeps the inherited exact-type mesh
 * query and changes only which map fast-access tokens use.
 */
using Ixtarex.Aspects;
using Fast = Ixtarex.Aspects;
using System.Collections.Generic;
using System.ComponentModel;

namespace Ixtarex.Engine
{
    [Component("Graphics/Lightmap/Tag Lightmap Ignore", false)]
    [KeepInHeadlessMode(false)]
    [EditorOnly]
    public class TagLightmapIgnoreComponent : BaseTagLightmapComponent, IFastAccess
    {
        /// <summary>
        /// Hides the base class's static field of the same name, so this class and the base keep
        /// separate token maps.
        /// </summary>
        private static Dictionary<FastTokenKey, int> __FastAccessMap;
        /// <summary>
        /// Re-implemented so lookups use this class's map, not the base's.
        /// </summary>
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            Fast.FastAccess.SetValue(this, token, level, value, __FastAccessMap);
        }
    }
}
