using System.ComponentModel;
using System.Runtime.CompilerServices;
using static Ixtarex.Engine.Math;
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
        /// All setters here skip writes that Math.Approximately deems equal to the current value.
        /// </summary>
        private float transitionLength;

        [Category("Influence")]
        public virtual float TransitionLength
        {
            get { return transitionLength; }
            set
            {
                if (Math.Approximately (transitionLength, value))
                    return;
                transitionLength = value;
            }
        }

        public abstract float GetInfluenceFactor (Vector3 position);

        /// <summary>
        /// The object whose frame the volume is given in.
        /// </summary>
        public GameObject OwnerGameObject
        {
            get { return GameObject; }
        }

        /// <summary>
        /// The highest corner of the volume's bounds, in its owner's frame.
        /// </summary>
        public abstract Vector3 Max { get; }

        /// <summary>
        /// The lowest corner of the volume's bounds, in its owner's frame.
        /// </summary>
        public abstract Vector3 Min { get; }

        /// <summary>
        /// The influence on what a camera sees, taken at the camera's position.
        /// </summary>
        public float GetInfluenceFactor (CameraComponent camera)
        {
            return GetInfluenceFactor (camera.GameObject.WorldPosition);
        }

        /// <summary>
        /// 1 up to the inner distance, 0 from the outer distance on, linear in between.
        /// </summary>
        protected static float Falloff (float distance, float inner, float outer)
        {
            if (distance <= inner)
                return 1f;
            if (distance >= outer)
                return 0f;
            return (outer - distance) / (outer - inner);
        }

        /// <summary>
        /// The falloff of a box around an origin, whose inner box is the box scaled by innerRatio
        /// about its centre. The distance is taken along the axis where the point is farthest out,
        /// as a share of the box's half size.
        /// </summary>
        protected static float BoxFalloff (Vector3 position, Vector3 origin, AxisBox3 box, float innerRatio)
        {
            Vector3 center = origin + (box.Min + box.Max) * 0.5f;
            Vector3 half = (box.Max - box.Min) * 0.5f;
            Vector3 offset = position - center;
            float distance = System.Math.Max (System.Math.Abs (offset.X) / half.X, System.Math.Max (System.Math.Abs (offset.Y) / half.Y, System.Math.Abs (offset.Z) / half.Z));
            return Falloff (distance, innerRatio, 1f);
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
                if (Math.Approximately (innerRadius, value))
                    return;
                innerRadius = value;
            }
        }

        [Category("Volume")]
        public float Radius
        {
            set
            {
                if (Math.Approximately (radius, value))
                    return;
                radius = value;

                // If TransitionLength exceeds innerRadius, innerRadius is raised to it, capped at
                // the new radius. Example: TransitionLength 2 and innerRadius 1 give innerRadius 2
                // after setting radius 5, and 1.5 after setting radius 1.5.
                if (TransitionLength > innerRadius)
                    innerRadius = System.Math.Min (TransitionLength, radius);
            }
        }

        public override float GetInfluenceFactor (Vector3 position)
        {
            return Falloff (Vector3.Distance (position, GameObject.WorldPosition), innerRadius, radius);
        }

        public override Vector3 Max
        {
            get { return new Vector3 (radius, radius, radius); }
        }

        public override Vector3 Min
        {
            get { return new Vector3 (-radius, -radius, -radius); }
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
                if (Math.Approximately (innerBoxRatio, value))
                    return;
                innerBoxRatio = value;
            }
        }

        public override Vector3 Max
        {
            get { return box.Max; }
        }

        public override Vector3 Min
        {
            get { return box.Min; }
        }

        [Category("Volume")]
        public AxisBox3 Box
        {
            get { return box; }
            set
            {
                if (box.Equals (value))
                    return;
                box = value;
            }
        }

        /// <summary>
        /// The box is around the object's position; the inner box is the box scaled by
        /// InnerBoxRatio about its centre.
        /// </summary>
        public override float GetInfluenceFactor (Vector3 position)
        {
            return BoxFalloff (position, GameObject.WorldPosition, box, innerBoxRatio);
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
