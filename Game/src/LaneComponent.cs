using Ixtarex.Aspects;
using Ixtarex.Collections;
using Ixtarex.Engine;
using Ixtarex.Logs;
using System.Collections.Generic;

namespace Game
{
	/// <summary>
	/// Tracks the factions and characters on one lane and the champion farthest along its path.
	/// </summary>
	[Component("AI/Lane")]
	public class LaneComponent : Component, IFastAccess
    {
		public ObservableList<Vector3>	WayPoints { get { return wayPoints; } set { wayPoints = value; } }
		private ObservableList<Vector3> wayPoints;

		private NavMeshComponent navMesh;

		private List<FactionComponent> factionsInCombat;	// All factions on the lane
		private LaneComponent enemyLane;
		private int priority;

		public List<FactionComponent> Factions
		{
			set { }
		}
		/// <summary>
		/// The faction whose lane this is (its champions are sent to fill it).
		/// </summary>
		public FactionComponent Faction { get; set; }

		public LaneComponent EnemyLane
		{
			set { }
		}

		/// <summary>
		/// Characters are grouped by CharacterType, with one list per type.
		/// </summary>
		private Dictionary<CharacterType, List<CharacterComponent>> characters;
		public int NbChampions { get; }

		public int Priority
		{
			set { }
		}

		/// <summary>
		/// Readable by anyone, but only the lane can replace it through the private setter.
		/// </summary>
		public CharacterComponent FarthestCharacter
		{
			get { return farthestCharacter; }
			private set { }
		}
		private CharacterComponent farthestCharacter;	// Champion that is farthest along the path

		protected override void OnCreate()
		{
		}

		public override void OnStart()
		{
		}

		public override void OnUpdate()
		{
		}

		private void ComputeFarthestCharacter()
		{
		}

		void IFastAccess.SetFastValue(int token, int level, object value)
		{
		}

		public void AddCharacter(CharacterComponent character, bool computePosition = true)
		{
			if (characters == null)
				characters = new Dictionary<CharacterType, List<CharacterComponent>>();
			List<CharacterComponent> ofType;
			if (!characters.TryGetValue(character.CharacterType, out ofType))
				characters.Add(character.CharacterType, ofType = new List<CharacterComponent>());
			if (!ofType.Contains(character))
				ofType.Add(character);
			if (computePosition)
				UpdatePosition(character);
		}

		public void RemoveCharacter(CharacterComponent character)
		{
			List<CharacterComponent> ofType;
			if (characters != null && characters.TryGetValue(character.CharacterType, out ofType))
				ofType.Remove(character);
		}

		public void RemoveTemporaryChampions()
		{
		}

		/// <summary>
		/// Where along the lane's path the character is: the segment (between two waypoints)
		/// nearest to it, a later segment on a tie (a character on a waypoint is on the segment it
		/// starts), the point of that segment nearest to it and that point's squared distance from
		/// the segment's start.
		/// </summary>
		public void UpdatePosition(CharacterComponent character)
		{
			if (wayPoints == null)
				return;

			Vector3 position = character.Position;
			float bestDistanceSq = float.MaxValue;
			for (int i = 0; i + 1 < wayPoints.Count; i++)
			{
				Vector3 start = wayPoints[i];
				Vector3 segment = wayPoints[i + 1] - start;
				float lengthSq = segment.LengthSq;
				float along = lengthSq > 0f ? Math.Clamp(Vector3.Dot(position - start, segment) / lengthSq, 0f, 1f) : 0f;
				Vector3 closest = start + segment * along;
				float distanceSq = Vector3.DistanceSq(position, closest);
				if (distanceSq <= bestDistanceSq)
				{
					bestDistanceSq = distanceSq;
					character.ClosestLaneSegmentIndex = i;
					character.ClosestPointOnLaneSegment = closest;
					character.DistSqAlongLaneSegment = Vector3.DistanceSq(start, closest);
				}
			}
		}
	}
}
