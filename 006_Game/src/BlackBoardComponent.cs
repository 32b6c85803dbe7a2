using Ixtarex.Engine;
using Ixtarex.Util;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Ixtarex.Sequences;

namespace Game
{
	[Scriptable]
	[Component("AI/Behavior/BlackBoard")]
	public partial class BlackBoardComponent : Component
	{
		/// <summary>
		/// Keys are implicit integers starting at 0 in declaration order, so inserting or
		/// reordering a key renumbers every later key, including anything stored or indexed by that
		/// number.
		/// </summary>
		public enum Keys {
			// attack
			AttackTarget,
			AttackSource,
			AttackQueued,
			TargetPos,
			Path,
			MoveOutOfAoE,
			GoToBush,
			TargetHidingInBush,
			BushEntered,
			Player,			
			PlayerPos,
			PathToPlayer,
			WaypointPos,
			WaypointDir,
			PathToWaypoint,
			SkillStarted,
			SkillRequested,
			MoveRequested,
			DestinationReached,
			MaxMoveDistanceSq,
			WakeUpRange,
			WakeUpOnAnyPlayerAction,
			WakeUpFaction,			
			WeightSkill1,
			WeightSkill2,
			WeightSkill3,
			WeightSkill4,
			WeightSkill5,
			WeightAutoattack,			
			DelaySkill1,
			DelaySkill2,
			DelaySkill3,
			DelaySkill4,
			DelaySkill5,
			DelayAutoattack,
			NodeList,
			CurrentNode,
			PreviousNode,			
			LastNode,
			NodeExitTime,
			NodePosition,
			TouchControlPath,
			LockedTargetPosition,
			FinalDestination,
			GoToPosition,

			ProtectingTower,
			AttackingTower,
			RetreatingPath,
			BackwardLane,
			Destination,
			SpawnPosition,
		}
		
		/// <summary>
		/// Holds one blackboard entry as an untyped object; readers must cast obj back to the exact
		/// type that was stored.
		/// </summary>
		public class Knowledge {
			public Knowledge() {}

			public Knowledge(object obj, World scene) {
				this.obj = obj;
			}

			/// <summary>
			/// Value types such as Vector3 are boxed here, so reading them back needs an unboxing
			/// cast to that same type.
			/// </summary>
			public object obj;
		}		

		public partial class PositionKnowledge : Knowledge, ILocalizable {
			public PositionKnowledge() {}
			
			/// <summary>
			/// The Vector3 is boxed into obj through the base constructor.
			/// </summary>
			public PositionKnowledge(Vector3 location, World scene) : base(location, scene) {}
		}

		public class RelativePositionKnowledge : PositionKnowledge {
			public RelativePositionKnowledge() {}

			/// <summary>
			/// Only relativePosition reaches obj through the base constructor.
			/// </summary>
			public RelativePositionKnowledge(GameObject anchorGameObject, Vector3 relativePosition, World scene)
				: base(relativePosition, scene)
			{
			}
		}

		/// <summary>
		/// A position with a writable score; the parameterless constructor leaves Score at 0.
		/// </summary>
		public class ScoredPositionKnowledge : PositionKnowledge, IScorable {
			public ScoredPositionKnowledge() {}
			
			public ScoredPositionKnowledge(Vector3 location, World scene, float score) : base(location, scene) {
				this.score = score;
			}
			private float score;
			public float Score {
				get {
					return score;
				}
				set {
					score = value;
				}
			}
		}

		public partial class ListPositionsKnowledge : Knowledge, ILocalizable, ICountable, IListLocalizable {
			public ListPositionsKnowledge() : base() {}
			
			/// <summary>
			/// The list is stored by reference, so later changes the caller makes to it show
			/// through this entry.
			/// </summary>
			public ListPositionsKnowledge(List<Vector3> locations, World scene) : base(locations, scene) {}
		}

		public partial class DictionaryKnowledge : Knowledge, ICountable {			
			/// <summary>
			/// Every instance starts with its own new, empty dictionary keyed by GameObject.
			/// </summary>
			public DictionaryKnowledge(World scene) : base(new Dictionary<GameObject, Knowledge>(), scene) {}
		}
		
		/// <summary>
		/// Gives a size for knowledge that holds several values, whatever its concrete type.
		/// </summary>
		public interface ICountable {
			int getCount();
		}
		public interface IScorable {
			float Score { get; set; }
		}

		/// <summary>
		/// Entries are typed as the Knowledge base; use the subclass or interface to reach specific
		/// data.
		/// </summary>
		protected Knowledge[] data;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ClearAttackTarget()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ClearTargetAndPath()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ClearAllPaths()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ClearWaypoint()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void AddWaypoint(Vector3 position, Vector3 direction)
		{
		}

		/// <summary>
		/// removeGoTo defaults to true when callers omit it.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ClearTouchControl(bool removeGoTo = true)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void RemoveFutureBuffs()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void RemoveKnowledge(Keys key)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void AddKnowledge(Keys key, Vector3 position)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void AddKnowledge(Keys key, List<Vector3> positions)
		{
		}

		/// <summary>
		/// The object overload is the one exposed to scripts; Vector3 and List&lt;Vector3&gt; have
		/// their own typed overloads.
		/// </summary>
		[Scriptable]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void AddKnowledge(Keys key, object obj)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Clear()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void OnStart()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void OnStop()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public BlackBoardComponent()
		{
		}

		private CharacterComponent charComp;
	}

	internal class ObservableInfos
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ObservableInfos()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ObservableInfos(ObservableInfos other)
		{
		}
	}
}
