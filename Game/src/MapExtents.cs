using System.Collections.Generic;
using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// The part of the map a unit moves in: the whole map, the player's side, the enemy's side, or
	/// the ground outside the map.
	/// </summary>
	public enum MapZone
	{
		FullMap,
		PlayerZone,
		EnemyZone,
		Obstacle
	}

	/// <summary>
	/// A tower that units moving through a map extent steer around: its place and its collider
	/// radius.
	/// </summary>
	public class AvoidTower
	{
		public Vector3 spawnPos;
		public float colliderRadius;
	}

	/// <summary>
	/// One zone of the map and the towers units crossing it steer around (the other side's towers;
	/// every tower for the whole map).
	/// </summary>
	public class MapExtent
	{
		public MapZone mapZone;
		public List<AvoidTower> avoidTowers = new List<AvoidTower>();
	}

	/// <summary>
	/// The map's extents as the level's grid gives them (GridComponent.ExtentInfo), with the walking
	/// speeds the AI moves at in them.
	/// </summary>
	public static class NavMesh
	{
		public class ExtentInfo
		{
			public MapExtent FullMapExtent = new MapExtent { mapZone = MapZone.FullMap };
			public MapExtent PlayerMapExtent = new MapExtent { mapZone = MapZone.PlayerZone };
			public MapExtent EnemyMapExtent = new MapExtent { mapZone = MapZone.EnemyZone };
			public MapExtent ObstacleExtent = new MapExtent { mapZone = MapZone.Obstacle };

			/// <summary>
			/// The map's ground bounds (X and Z) and the middle of each side's towers: a place is on
			/// the side whose towers are nearer.
			/// </summary>
			public Vector3 MinBound;
			public Vector3 MaxBound;
			public Vector3? PlayerSideCenter;
			public Vector3? EnemySideCenter;

			public float DefaultSpeed;
			public float DefaultSpeedPlayers;
			public float MaxSpeed;
		}

		public static float GetExtentDefaultSpeed(ExtentInfo extentInfo)
		{
			return extentInfo.DefaultSpeed;
		}

		public static float GetExtentDefaultSpeedPlayers(ExtentInfo extentInfo)
		{
			return extentInfo.DefaultSpeedPlayers;
		}

		public static float GetExtentMaxSpeed(ExtentInfo extentInfo)
		{
			return extentInfo.MaxSpeed;
		}

		/// <summary>
		/// The extent a place lies in: the obstacle extent outside the map's bounds, else the side
		/// whose towers are nearer, else the whole map.
		/// </summary>
		public static MapExtent GetMapExtentZone(ExtentInfo extentInfo, Vector3 position)
		{
			if (position.X < extentInfo.MinBound.X || position.X > extentInfo.MaxBound.X || position.Z < extentInfo.MinBound.Z || position.Z > extentInfo.MaxBound.Z)
				return extentInfo.ObstacleExtent;
			if (extentInfo.PlayerSideCenter.HasValue && extentInfo.EnemySideCenter.HasValue)
			{
				float toPlayerSide = Vector3.DistanceSq(position, extentInfo.PlayerSideCenter.Value);
				float toEnemySide = Vector3.DistanceSq(position, extentInfo.EnemySideCenter.Value);
				if (toPlayerSide < toEnemySide)
					return extentInfo.PlayerMapExtent;
				if (toEnemySide < toPlayerSide)
					return extentInfo.EnemyMapExtent;
			}
			return extentInfo.FullMapExtent;
		}
	}

	/// <summary>
	/// A half-line from an origin along a direction (normalized when made).
	/// </summary>
	public struct Ray
	{
		public Vector3 Origin;
		public Vector3 Direction;

		public Ray(Vector3 origin, Vector3 direction)
		{
			Origin = origin;
			Direction = direction.Normalized;
		}
	}

	public static class Geometry
	{
		/// <summary>
		/// The squared distance between the two lines the rays lie on (between a point of the
		/// second and the first when they are parallel).
		/// </summary>
		public static float DistanceSqTwoLines(Ray a, Ray b)
		{
			Vector3 between = b.Origin - a.Origin;
			Vector3 normal = Vector3.Cross(a.Direction, b.Direction);
			float normalSq = normal.LengthSq;
			if (normalSq < 1e-12f)
				return Vector3.Cross(between, a.Direction).LengthSq;
			float along = Vector3.Dot(between, normal);
			return along * along / normalSq;
		}

		/// <summary>
		/// Whether the ray meets the sphere of that centre and squared radius; hit is the nearest
		/// point of it ahead of the origin (the origin itself when it starts inside).
		/// </summary>
		public static bool Intersects(Ray ray, Vector3 center, float radiusSq, out Vector3 hit)
		{
			Vector3 toCenter = center - ray.Origin;
			float along = Vector3.Dot(toCenter, ray.Direction);
			float distanceSq = toCenter.LengthSq - along * along;
			hit = ray.Origin;
			if (distanceSq > radiusSq)
				return false;
			float halfChord = (float)System.Math.Sqrt(radiusSq - distanceSq);
			float t = along - halfChord;
			if (t < 0f)
				t = along + halfChord;
			if (t < 0f)
				return false;
			if (along - halfChord < 0f)
				t = 0f;
			hit = ray.Origin + ray.Direction * t;
			return true;
		}
	}
}
