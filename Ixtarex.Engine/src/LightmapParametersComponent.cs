/*
 * Holds lightmap precompute, packing and bake settings as write-only properties, registered under
 * the "Graphics/Lightmap/Lightmap Parameters" path. Values arrive either through the setters or by
 * token through the fast-access interface, which resolves each token against this class's own
 * static map.
 */
using Ixtarex.Aspects;
using Fast = Ixtarex.Aspects;
using System.Collections.Generic;
using System.ComponentModel;

namespace Ixtarex.Engine
{
    [KeepInHeadlessMode(false)]
    [EditorOnly]
    [Component("Graphics/Lightmap/Lightmap Parameters", false)]
    public class LightmapParametersComponent : Component, IFastAccess
    {
        /// <summary>
        /// These backing fields have no getters, so only the setters or the fast-access path change
        /// them, and nothing in this class reads them back.
        /// </summary>
        private float outputPixelSize;
        private float chartsScale;
        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        [Category("010.Precompute")]
        public float OutputPixelSize
        {
            set { if (outputPixelSize != value) outputPixelSize = value; }
        }

        [Category("020.Packing")]
        public float ChartsScale
        {
            set { if (chartsScale != value) chartsScale = value; }
        }

        [Category("039.Bake")]
        public Color TransparencyColor
        {
            set { }
        }

        /// <summary>
        /// Passes this class's own static map, so tokens resolve against this component's fields
        /// and not another component's.
        /// </summary>
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            Fast.FastAccess.SetValue(this, token, level, value, __FastAccessMap);
        }
    }
}
