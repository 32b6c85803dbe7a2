/*
 * A probe whose influence and bounds come from a separately assigned VolumeComponent. Without that
 * volume, its influence is zero everywhere, so IBLManagerComponent never adds it to a blend, and
 * its bounds collapse to a zero vector.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using Ixtarex.Util;

namespace Ixtarex.Engine
{
    [Component("Graphics/Lighting/IBL Reflection Probe", false)]
    [KeepInHeadlessMode(false)]
    public class IBLReflectionProbeComponent : IBLProbeComponent, IFastAccess
    {
        /// <summary>
        /// Null until InfluenceVolume is set.
        /// </summary>
        private VolumeComponent influenceVolume;

        [Category("Influence")]
        public VolumeComponent InfluenceVolume
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => influenceVolume = value;
        }

        /// <summary>
        /// The influence of the probe's influence volume; none without one.
        /// </summary>
        public override float GetInfluenceFactor(Vector3 position)
        {
            return influenceVolume != null ? influenceVolume.GetInfluenceFactor(position) : 0f;
        }

        /// <summary>
        /// The bounds of the influence volume; a probe without one has no extent.
        /// </summary>
        public override Vector3 Max
        {
            get { return influenceVolume != null ? influenceVolume.Max : new Vector3(); }
        }

        public override Vector3 Min
        {
            get { return influenceVolume != null ? influenceVolume.Min : new Vector3(); }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IBLReflectionProbeComponent()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }

        private static System.Collections.Generic.Dictionary<FastTokenKey, int> __FastAccessMap;
    }
}
