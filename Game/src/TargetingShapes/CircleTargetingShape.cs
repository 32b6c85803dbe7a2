/*
 * Circular targeting shape on the X/Z plane. Radius sets the size, and SetNewSize copies it into
 * previousRadius. IsSizeChanged therefore reports true only while Radius differs from the last
 * recorded value. Contains looks only at the target's center, so the hit box radius plays no part
 * in it.
 */
using Ixtarex.Engine;
using System.Runtime.CompilerServices;

namespace Game.TargetingShapes
{
    partial class CircleTargetingShape : BaseTargetingShape
    {
        float radius = 0.0f;
        float previousRadius = 0.0f;

        public float Radius
		{ 
			[MethodImpl(MethodImplOptions.NoInlining)]set { radius = value; }
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void SetNewSize()
		{
			previousRadius = radius;
			return;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override bool IsSizeChanged()
		{
			// Exact float comparison: setting Radius back to the recorded value makes this false
			// again.
			return radius != previousRadius;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override float GetMaxSize()
		{
			return radius;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override bool Contains(Vector3 basePosition, Vector3 dir, Vector3 point, float hitBoxRadius)
		{
			// Compares squared distances, which avoids a square root. With radius 3 and a target
			// offset by (2, 2) on X/Z, the squared distance is 8, which is at most 9, so the
			// target is inside; a target exactly on the rim also counts.
			return Vector2.DistanceSq(basePosition.Sizzle.XZ, point.Sizzle.XZ) <= radius * radius;
		}

        // Circle center, with other circle is farthest away from the current circle, but still inside
		[MethodImpl(MethodImplOptions.NoInlining)]
		void GetFarthestCenter(Circle circle, float distance, ref Circle farthestCircle, ref float farthestDistance)
		{
			return;
		}

        private class Circle
        {
            /// <summary>
            /// Holds the squared radius, in the same squared form that Contains compares against.
            /// </summary>
            public float radiusSq;

			[MethodImpl(MethodImplOptions.NoInlining)]
			public Circle()
			{
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public Circle(Vector2 center)
			{
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public Circle(Vector2 center, float radiusSq)
			{
			}
        }
	}
}
