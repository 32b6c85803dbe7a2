/*
 * Ring targeting shape: a circle with a hole of innerRadius around its base. A target's center
 * must lie between the inner and outer radii on the X/Z plane. SetNewSize records both radii.
 */
using Ixtarex.Engine;
using System.Runtime.CompilerServices;

namespace Game.TargetingShapes
{
    class RingTargetingShape : CircleTargetingShape
    {
        float innerRadius = 0.0f;
        float previousInnerRadius = 0.0f;

        public float InnerRadius
		{ 
			[MethodImpl(MethodImplOptions.NoInlining)]set { innerRadius = value; }
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void SetNewSize()
		{
			base.SetNewSize();
			// IsSizeChanged is inherited from the circle and compares only the outer radius, so a
			// change to innerRadius alone does not make it report true.
			previousInnerRadius = innerRadius;
		}

		/// <summary>
		/// The circle's, less what lies within the inner radius.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override bool Contains(Vector3 basePosition, Vector3 dir, Vector3 point, float hitBoxRadius)
		{
			// Both bounds are inclusive: with radii 1 and 3, targets at distances 1 and 3 both
			// count, while a target at 0.5 does not.
			return base.Contains(basePosition, dir, point, hitBoxRadius) && Vector2.DistanceSq(basePosition.Sizzle.XZ, point.Sizzle.XZ) >= innerRadius * innerRadius;
		}
	}
}
