/*
 * Cone-shaped targeting shape on the X/Z plane, opening around dir from the base position. Radius
 * and Angle set its size, but only the radius is recorded by SetNewSize and compared by
 * IsSizeChanged. Contains first rejects points beyond the radius and then checks the angle from
 * dir through a dot product. RingArcTargetingShape derives from this class and reuses that test.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Game.TargetingShapes
{
    partial class ConeTargetingShape : BaseTargetingShape
    {
        protected enum Positioning
        {
            Inside,
            Outside,
            OutsideTouchingLeft,
            OutsideTouchingRight,
        };

        /// <summary>
        /// Flag values meant to be combined. InsideRadius is 0, so it stands for no flag being set,
        /// and each other member takes its own bit.
        /// </summary>
        [System.Flags]
        protected enum Sector
        {
            InsideRadius = 0,
            OutsideRadius = 1,
            OutsideLeftSegment = 1 << 1,
            OutsideRightSegment = 1 << 2,
            OutsideExpandedLeftSegment = 1 << 3,
            OutsideExpandedRightSegment = 1 << 4
        }
        float radius = 0.0f;
        float previousRadius = 0.0f;
        /// <summary>
        /// The cone's whole opening, half of it on each side of its direction.
        /// </summary>
        Angle angle = Angle.Zero;
        public Angle Angle
		{ 
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				angle = value;
			}
		}

        public float Radius
		{ 
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				radius = value;
			}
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
			// Only the radius is compared, so changing Angle alone leaves this false.
			return radius != previousRadius;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override float GetMaxSize()
		{
			// The angle does not change this value: a cone's farthest reach from its base is the
			// radius whatever its opening.
			return radius;
		}

		/// <summary>
		/// Within the radius and no more than half the opening away from dir.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override bool Contains(Vector3 basePosition, Vector3 dir, Vector3 point, float hitBoxRadius)
		{
			// Only X and Z take part, so a height difference between the base and the target never
			// excludes a target.
			Vector2 toPoint = point.Sizzle.XZ - basePosition.Sizzle.XZ;
			// The squared radius test rejects far points cheaply, before the square root that
			// Length needs.
			if (toPoint.LengthSq > radius * radius)
				return false;
			// This is cos(theta) * |toPoint| >= |toPoint| * cos(half), without dividing by the
			// length; a target at the base itself passes, since 0 >= 0. Math.Cos takes radians, so
			// Raw is used as radians here. For a 90-degree opening, cos 45 is about 0.707. A
			// target at offset (1, 1) with dir along +Z gives a dot of 1 against 1.414 * 0.707,
			// which is about 1, so it sits on the edge and is included. An opening of 360 degrees
			// gives cos 180 = -1, which admits every point within the radius.
			return Vector2.Dot(toPoint, dir.Sizzle.XZ.Normalized) >= toPoint.Length * (float)System.Math.Cos(angle.Raw * 0.5f);
		}

        #region AABB
		[MethodImpl(MethodImplOptions.NoInlining)]
		void AddSectorToAABB(Vector2 basePos, Vector3 dir, float radius, Angle angle, bool addBase, bool addCorner, ref List<Vector2> points)
		{
			return;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void AddSectorToAABB(Vector2 basePos, Vector2 leftSegment, Angle angle, bool addBase, bool addCorner, ref List<Vector2> points)
		{
			return;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void FindDirections(Vector3 dir, out Vector2 dir2D, out Vector2 leftDir, out Vector2 leftPerpDir, out Vector2 rightDir, out Vector2 rightPerpDir)
		{
			dir2D = default(Vector2);
			leftDir = default(Vector2);
			leftPerpDir = default(Vector2);
			rightDir = default(Vector2);
			rightPerpDir = default(Vector2);
			return;
		}
        #endregion


        #region Centers intersections formula
		[MethodImpl(MethodImplOptions.NoInlining)]
		void TestArc(ref SortedList<float, float> intersections, float t, Vector2 start, Vector2 startToEnd, Vector2 corner, Vector2 dir)
		{
			return;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void TestSegmentAndCorners(ref SortedList<float, float> intersections, Sector startSector, Sector endSector, Sector segToTest, Sector expandedSegToTest,
                                   Vector2 segDir, Vector2 segPerpDir, Vector2 otherSegDir,
                                   Vector2 basePos, float startToSeg, float endToSeg,
                                   Vector2 start, Vector2 startToEnd, Vector2 pathDir, float pathLength, float radius,
                                   ref bool apexTested)
		{
			return;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void TestCorners(ref SortedList<float, float> intersections, ref bool apexTested,
                                  Vector2 start, Vector2 startToEnd, Vector2 pathDir,
                                  Vector2 segDir, Vector2 segPerpDir, Vector2 otherSegDir, Vector2 basePos, float radiusSq)
		{
			return;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void TestCorner(ref SortedList<float, float> intersections,
            Vector2 corner, Vector2 start, Vector2 startToEnd, Vector2 pathDir,
            Vector2 segDir, Vector2 segPerpDir, Vector2? otherSegDir, Vector2? basePos, float radiusSq)
		{
			return;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void TestCornerCheckAdjacency(ref SortedList<float, float> intersections, Vector2 circleIntersection,
            Vector2 start, Vector2 startToEnd, Vector2 corner, Vector2 segDir, Vector2 segPerpDir, Vector2? otherSegDir, Vector2? basePos)
		{
			return;
		}
        #endregion
    }
}
