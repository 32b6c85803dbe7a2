/*
 * A probe whose influence is 1 at every position and whose bounds cover all of space.
 * IBLManagerComponent.RegisterProbe stores it as the global probe rather than in the probe list.
 * OnBeforeRender appends it as the last blend entry when no local probe has influence at the
 * camera, or when the strongest influence is under 0.98.
 */
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using Ixtarex.Util;

namespace Ixtarex.Engine
{
    [Component("Graphics/Lighting/IBL Probe (Global)", true)]
    [KeepInHeadlessMode(false)]
    public class IBLGlobalProbeComponent : IBLProbeComponent, IFastAccess
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public IBLGlobalProbeComponent()
        {
        }

        /// <summary>
        /// The global probe reaches everywhere.
        /// </summary>
        public override float GetInfluenceFactor(Vector3 position)
        {
            return 1f;
        }

        /// <summary>
        /// Reaching everywhere, the global probe's bounds are unbounded.
        /// </summary>
        public override Vector3 Max
        {
            // Infinite bounds, so any bounds test against this probe always includes it.
            get { return new Vector3(float.PositiveInfinity, float.PositiveInfinity, float.PositiveInfinity); }
        }

        public override Vector3 Min
        {
            get { return new Vector3(float.NegativeInfinity, float.NegativeInfinity, float.NegativeInfinity); }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }

        private static System.Collections.Generic.Dictionary<FastTokenKey, int> __FastAccessMap;
    }
}
