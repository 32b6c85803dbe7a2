using System.ComponentModel;
using System.Runtime.CompilerServices;
using Ixtarex.Engine.Math;
using Ixtarex.Aspects;

namespace Ixtarex.Engine
{
    /// <summary>
    /// This component represent an abstraction of a volume (case used for now in VolumeSphereComponent & VolumeBoxComponent).
    /// It provides an API to compute different properties about the volume: distance of a given point, if a point is strictly inside the volume...
    /// </summary>
    public abstract class VolumeComponent : Component, Volume, IFastAccess
    {
        /// <summary>
        /// All setters here skip writes that Mathf.Approx deems equal to the current value.
        /// </summary>
        private float transitionLength;

        [Category("Influence")]
        public virtual float TransitionLength
        {
            get { return transitionLength; }
            set
            {
                if (Mathf.Approx (transitionLength, value))
                    return;
                transitionLength = value;
            }
        }
    }

    [Component("Graphics/Volume Sphere", false)]
    [KeepInHeadlessMode(false)]
    public class VolumeSphereComponent : VolumeComponent, IFastAccess
    {
        private float innerRadius;
        private float radius;

        [Category("Influence")]
        public float InnerRadius
        {
            set
            {
                if (Mathf.Approx (innerRadius, value))
                    return;
                innerRadius = value;
            }
        }

        [Category("Volume")]
        public float Radius
        {
            set
            {
                if (Mathf.Approx (radius, value))
                    return;
                radius = value;

                // If TransitionLength exceeds innerRadius, innerRadius is raised to it, capped at
                // the new radius. Example: TransitionLength 2 and innerRadius 1 give innerRadius 2
                // after setting radius 5, and 1.5 after setting radius 1.5.
                if (Mathf.Greater (TransitionLength, innerRadius))
                    innerRadius = Mathf.Min (TransitionLength, radius);
            }
        }
    }

    [Component("Graphics/Volume Box", false)]
    [KeepInHeadlessMode(false)]
    public class VolumeBoxComponent : VolumeComponent,IFastAccess
    {
        private float innerBoxRatio;
        private AxisBox3 box;

        [Category("Influence")]
        public float InnerBoxRatio
        {
            set
            {
                if (Mathf.Approx (innerBoxRatio, value))
                    return;
                innerBoxRatio = value;
            }
        }

        [Category("Volume")]
        public AxisBox3 Box
        {
            set
            {
                // Uses the AxisBox3 overload of Mathf.Approx.
                if (Mathf.Approx (box, value))
                    return;
                box = value;
            }
        }
    }

    [Component("Graphics/Lighting/IBL Proxy Box", true)]
    [KeepInHeadlessMode(false)]
    public class IBLProxyBoxComponent : VolumeBoxComponent, IFastAccess
    {
        /// <summary>
        /// Explicit interface implementation with an empty body: fast-value writes through
        /// IFastAccess have no effect on this type.
        /// </summary>
        void IFastAccess.SetFastValue (int token, int level, object value)
        {
        }
    }
}
