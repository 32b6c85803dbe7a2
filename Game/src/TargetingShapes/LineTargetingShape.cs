/*
 * Line targeting shape: a segment of the set length starting at the base position and running
 * along dir on the X/Z plane. A target is on the line when its hit box reaches the segment's
 * nearest point. The length is recorded by SetNewSize for IsSizeChanged.
 */
using Ixtarex.Engine;
using System.Runtime.CompilerServices;

namespace Game.TargetingShapes
{
    partial class LineTargetingShape : BaseTargetingShape
    {
        float length = 0.0f;
        float previousLength = 0.0f;

        public float Length
		{ 
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				length = value;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void SetNewSize()
		{
			previousLength = length;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override bool IsSizeChanged()
		{
			return length != previousLength;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override float GetMaxSize()
		{
			return length;
		}

		/// <summary>
		/// The line runs length from basePosition along dir: a target is on it when its hit box
		/// reaches the segment.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override bool Contains(Vector3 basePosition, Vector3 dir, Vector3 point, float hitBoxRadius)
		{
			Vector2 direction = dir.Sizzle.XZ.Normalized;
			Vector2 toPoint = point.Sizzle.XZ - basePosition.Sizzle.XZ;
			// Clamping the projection onto [0, length] picks the segment's nearest point. With
			// length 5, dir along +Z and a target at Z 7, along is 5; with a hit box radius of 2
			// the squared distance is 4, which is at most 4, so the target is on the line. Targets
			// behind the base are measured to the base itself.
			float along = System.Math.Min(System.Math.Max(Vector2.Dot(toPoint, direction), 0f), length);
			// With a hit box radius of 0, only points lying exactly on the segment pass.
			return Vector2.DistanceSq(toPoint, direction * along) <= hitBoxRadius * hitBoxRadius;
		}
	}
}
