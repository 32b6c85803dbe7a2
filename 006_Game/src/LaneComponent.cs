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
		public ObservableList<Vector3>	WayPoints { set { } }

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
		}

		public void RemoveCharacter(CharacterComponent character)
		{
		}

		public void RemoveTemporaryChampions()
		{
		}

		public void UpdatePosition(CharacterComponent character)
		{
		}
	}
}
