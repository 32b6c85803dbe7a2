using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// Works out where a skill movement can end on the navmesh: the movement goes from the followed
	/// object's position toward the wanted place and stops before the first wall of the navmesh,
	/// the wall buffer distance short of it (never behind its start), or at the navmesh's edge.
	/// </summary>
	internal static class DeltaMovementCalculator
	{
		/// <summary>
		/// The end of a move away: the reachable place from the followed object toward the position
		/// to validate (the computed destination, or the object's own position).
		/// </summary>
		public static void CalculateMoveAwayFrom(GameObject affectedObject, Vector3 positionToValidate, ref Vector3 movementTarget, NavMeshComponent navMesh, GameObject followObject, float wallCollisionBufferDistance)
		{
			movementTarget = ReachablePosition((followObject ?? affectedObject).WorldPosition, positionToValidate, navMesh, wallCollisionBufferDistance);
		}

		/// <summary>
		/// The end of a move that does not depend on another object: the reachable place from the
		/// followed object toward the destination moved by the offset.
		/// </summary>
		public static void CalculateIndependentMove(GameObject affectedObject, Vector3 destination, ref Vector3 movementTarget, Vector3 offset, GameObject followObject, NavMeshComponent navMesh, float wallCollisionBufferDistance)
		{
			movementTarget = ReachablePosition((followObject ?? affectedObject).WorldPosition, destination + offset, navMesh, wallCollisionBufferDistance);
		}

		static Vector3 ReachablePosition(Vector3 start, Vector3 destination, NavMeshComponent navMesh, float wallCollisionBufferDistance)
		{
			Vector3 hit;
			if (navMesh == null)
				return destination;
			// Past the edge of the navmesh, the movement ends at its nearest place.
			if (!NavMeshComponent.Raycast(start, destination, out hit, navMesh))
				return NavMeshComponent.ProjectPointOnNavMesh(navMesh, destination);

			Vector3 travel = hit - start;
			float length = travel.Length;
			if (length <= wallCollisionBufferDistance)
				return start;
			return start + travel.Normalized * (length - wallCollisionBufferDistance);
		}
	}
}
