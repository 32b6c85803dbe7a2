/*
 * Holds the state for placing characters in formations: a map from faction to formation zone to
 * formation, a navigation mesh, the active waypoint and separate leader offsets for melee and
 * ranged units, exposed through plain properties. A slot's place is computed from the zone's
 * maximum interval alone.
 */
using System.Collections.Generic;
using Ixtarex.Engine;

namespace Game
{
	[Component("Util/FormationCalculation", false)]
	class FormationCalculationComponent : Component
	{
		private class Formation
		{
			
		}

		private Dictionary<FactionComponent, Dictionary<FormationZoneComponent, Formation>> formationsByFactionsAndFormationZone;

		NavMeshComponent navMesh;

		private WaypointComponent activeWaypoint;
		public WaypointComponent ActiveWaypoint { get { return activeWaypoint; } set {activeWaypoint = value;} }

		private float meleeLeaderOffset;
		public float MeleeLeaderOffset { get { return meleeLeaderOffset; } set { meleeLeaderOffset = value; } }
		private float rangeLeaderOffset;
		public float RangeLeaderOffset { get { return rangeLeaderOffset; } set { rangeLeaderOffset = value; } }
	
		public override void OnStart()
		{
			
		}

		public void AlignAroundFormationZone(List<CharacterComponent> characters, int nbCharacters, Vector3 pos, Vector3 right, FormationZoneComponent formationZone, bool spreadOut, ref Dictionary<GameObject, Vector3> formation, ref Vector3 spreadOutPosition)
		{
			
		}

		/// <summary>
		/// The place of a formation slot relative to the leader: the slots pair up beside the leader,
		/// left first, one interval further out every two slots, one interval behind.
		/// </summary>
		public Vector3 GetCharacterPosition(FormationZoneComponent formationZone, int slot)
		{
			// Even slots go left and odd slots right; with MaxInterval 2, slot 0 gives (-2, 0,
			// -2), slot 1 gives (2, 0, -2) and slot 3 gives (4, 0, -2).
			int side = (slot % 2 == 0) ? -1 : 1;
			int offset = 1 + (slot / 2);
			return new Vector3(side * offset * formationZone.MaxInterval, 0f, -formationZone.MaxInterval);
		}

		private void AddCharacter(CharacterComponent character, Vector3 pos, ref Dictionary<GameObject, Vector3> formation)
		{
			
		}
	}
}
