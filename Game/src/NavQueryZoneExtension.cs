using System.Collections.Generic;
using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// The nav query's questions about the game's zones (the zones live in the game, the query in
	/// the engine).
	/// </summary>
	internal static class NavQueryZoneExtension
	{
		/// <summary>
		/// One of the zones holds the position.
		/// </summary>
		public static bool IsPositionInOneOfZonesWorld(this NavQueryComponent navQuery, Vector3 position, List<ZoneComponent> zones)
		{
			return zones.Exists(zone => zone.Contains(position));
		}

		/// <summary>
		/// The point of the zone closest to the query's object: its own place when the zone holds
		/// it, else the zone's centre moved toward it by the shape's size; null for a zone
		/// without a shape.
		/// </summary>
		public static Vector3? FindClosestPointOnZone(this NavQueryComponent navQuery, ZoneComponent zone)
		{
			BaseTargetSelectorComponent selector = zone.TargetSelector as BaseTargetSelectorComponent;
			if (selector == null)
				return null;
			Vector3 position = navQuery.GameObject.WorldPosition;
			if (zone.Contains(position))
				return position;
			Vector3 centre = selector.GameObject.WorldPosition;
			Vector3 toPosition = position - centre;
			float distance = toPosition.Length;
			return centre + toPosition * (System.Math.Min(selector.Shape.GetMaxSize(), distance) / distance);
		}
	}
}
