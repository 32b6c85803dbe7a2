/*
 * Component holding an irradiance point and the volume that sets its influence; its setters only
 * store values, and Coefficients writes straight into the held point.
 */
using System.ComponentModel;
using Ixtarex.Engine;
using Ixtarex.Util;

using Ixtarex.Templates;
using Ixtarex.Aspects;

using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
    [Component("Graphics/Irradiance Probe")]
    [KeepInHeadlessMode(false)]
    public class IrradianceProbeComponent : Component, IFastAccess
    {
        VolumeComponent influenceVolume;
        public VolumeComponent InfluenceVolume
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            set
            {
                influenceVolume = value;
            }
        }

        Irradiance.IrradiancePoint irradiancePoint;

        /// <summary>
        /// Left out of templates and the property browser; only this class can set it.
        /// </summary>
        [TemplateIgnore(true)]
        [Browsable(false)]
        public Irradiance.IrradiancePoint IrradiancePoint
        {
            get
            {
                return irradiancePoint;
            }
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            private set
            {
                irradiancePoint = value;
            }
        }

        /// <summary>
        /// Has no field of its own: the array goes into irradiancePoint's Coefficients.
        /// </summary>
        public float[] Coefficients
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            set
            {
                irradiancePoint.Coefficients = value;
            }
        }
    }
}
