/*
 * A spherical probe whose influence depends only on the distance from its game object. Falloff
 * receives that distance together with the inner and outer radii. The radius setters keep the
 * inner radius no larger than the outer by moving the other radius. The bounds are a cube of
 * half-size equal to the outer radius, around the origin rather than the probe's world position.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using Ixtarex.Templates;
using Ixtarex.Util;

namespace Ixtarex.Engine
{
    [Component("Graphics/Lighting/IBL Probe (Sphere)", true)]
    [KeepInHeadlessMode(false)]
    public class IBLSphereProbeComponent : IBLProbeComponent, IFastAccess
    {
        float fIBL_intersticeLength;
        float fIBL_innerRadius;
        float fIBL_outerRadius;

        [Category("Influence")]
        public float IntersticeLength
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => fIBL_intersticeLength = value;
        }

        [Category("Influence")]
        public float InnerRadius
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                fIBL_innerRadius = value;
                // Raising the inner radius past the outer one pushes the outer up with it: setting
                // inner 5 while outer is 3 gives both 5.
                fIBL_outerRadius = System.Math.Max(fIBL_innerRadius, fIBL_outerRadius);
            }
        }

        [Category("Influence")]
        public float OuterRadius
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                fIBL_outerRadius = value;
                // Lowering the outer radius below the inner one pulls the inner down: setting
                // outer 2 while inner is 4 gives both 2.
                fIBL_innerRadius = System.Math.Min(fIBL_innerRadius, fIBL_outerRadius);
            }
        }

        /// <summary>
        /// Full influence within the inner radius, none beyond the outer one.
        /// </summary>
        public override float GetInfluenceFactor(Vector3 position)
        {
            return Falloff(Vector3.Distance(position, GameObject.WorldPosition), fIBL_innerRadius, fIBL_outerRadius);
        }

        public override Vector3 Max
        {
            // The bounds are relative to the probe; the game object's world position is not added.
            get { return new Vector3(fIBL_outerRadius, fIBL_outerRadius, fIBL_outerRadius); }
        }

        public override Vector3 Min
        {
            get { return new Vector3(-fIBL_outerRadius, -fIBL_outerRadius, -fIBL_outerRadius); }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IBLSphereProbeComponent()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }

        private static System.Collections.Generic.Dictionary<FastTokenKey, int> __FastAccessMap;
    }
}
