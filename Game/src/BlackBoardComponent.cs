/*
 * A per-object AI blackboard that stores knowledge in two places: a fixed array indexed by the
 * Keys enum, and a dictionary keyed by strings. Set sends null to RemoveKnowledge and everything
 * else to AddKnowledge, which wraps a Vector3 or a List<Vector3> in a position knowledge and any
 * other object in a plain Knowledge. Get and the typed getters unwrap obj again. Clear wipes both
 * stores, and GetBBFor finds an object's blackboard.
 */
using Ixtarex.Engine;
using Ixtarex.Util;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Ixtarex.Sequences;

namespace Game
{
	[Scriptable]
	[Component("AI/Behavior/BlackBoard")]
	public partial class BlackBoardComponent : Component
	{
		/// <summary>
		/// Each member indexes a slot of data. The constructor sizes the array as (int)None + 1, so
		/// None must stay last and new keys go above it.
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

			IsHealing,
			IsRetreating,
			ReachedSavePoint,
			IsRunFromFight,
			IsMoving,
			Target,
			MainTarget,
			EnterNode,
			TargetManual,
			SkillToCast,
			RallymarkerRemoved,
			// No entry: the value of a key property left unset.
			None,
		}
		
		/// <summary>
		/// Base wrapper around one stored object. Only obj is kept; the scene argument is not
		/// stored by this constructor.
		/// </summary>
		public class Knowledge {
			public Knowledge() {}

			public Knowledge(object obj, World scene) {
				this.obj = obj;
			}

			public object obj;
		}		

		public partial class PositionKnowledge : Knowledge, ILocalizable {
			public PositionKnowledge() {}
			
			/// <summary>
			/// Boxes the Vector3 into obj, so Get returns an object that GetVector3 unboxes.
			/// </summary>
			public PositionKnowledge(Vector3 location, World scene) : base(location, scene) {}
		}

		public class RelativePositionKnowledge : PositionKnowledge {
			public RelativePositionKnowledge() {}

			/// <summary>
			/// Only relativePosition reaches the base, so obj holds the offset. anchorGameObject is
			/// not stored by this constructor.
			/// </summary>
			public RelativePositionKnowledge(GameObject anchorGameObject, Vector3 relativePosition, World scene)
				: base(relativePosition, scene)
			{
			}
		}

		/// <summary>
		/// Adds a float score beside the position. The parameterless constructor leaves it at 0.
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
			
			public ListPositionsKnowledge(List<Vector3> locations, World scene) : base(locations, scene) {}

			public int getCount() {
				// Returns 0 instead of failing when obj is not a List<Vector3>, for example null
				// after the parameterless constructor.
				return obj is List<Vector3> list ? list.Count : 0;
			}
		}

		public partial class DictionaryKnowledge : Knowledge, ICountable {			
			public DictionaryKnowledge(World scene) : base(new Dictionary<GameObject, Knowledge>(), scene) {}

			public int getCount() {
				// The only constructor stores a fresh, empty dictionary, so the direct cast holds
				// and a new instance counts 0.
				return ((Dictionary<GameObject, Knowledge>)obj).Count;
			}
		}
		
		public interface ICountable {
			int getCount();
		}
		public interface IScorable {
			float Score { get; set; }
		}
		/// <summary>
		/// Knowledge that holds a position.
		/// </summary>
		public interface ILocalizable {
		}
		/// <summary>
		/// Knowledge that holds a list of positions.
		/// </summary>
		public interface IListLocalizable {
		}

		/// <summary>
		/// One slot per Keys value. A null slot means the key is unset.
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
			// Position and direction go to two separate keys through Set, so each is wrapped in
			// its own PositionKnowledge.
			Set(Keys.WaypointPos, position);
			Set(Keys.WaypointDir, direction);
		}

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
			// Keys.None is a valid index here because the array has None + 1 slots. Set refuses
			// None before reaching this.
			data[(int)key] = null;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void AddKnowledge(Keys key, Vector3 position)
		{
			data[(int)key] = new PositionKnowledge(position, World);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void AddKnowledge(Keys key, List<Vector3> positions)
		{
			data[(int)key] = new ListPositionsKnowledge(positions, World);
		}

		[Scriptable]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void AddKnowledge(Keys key, object obj)
		{
			// Dispatches on the runtime type. A boxed Vector3 or a List<Vector3> gets its
			// specialised class; a list of any other element type falls to the plain Knowledge
			// case.
			if (obj is Vector3 position)
				AddKnowledge(key, position);
			else if (obj is List<Vector3> positions)
				AddKnowledge(key, positions);
			else
				data[(int)key] = new Knowledge(obj, World);
		}

		/// <summary>
		/// The knowledge its owner keeps over a reset of the blackboard (set by the controls that
		/// create it).
		/// </summary>
		public PersistentKeys PersistentKeys { get; set; }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Clear()
		{
			// Nulls every Keys slot and empties the string map.
			System.Array.Clear(data, 0, data.Length);
			values.Clear();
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
			// Sized from the last enum member, so every Keys value, None included, has a slot.
			data = new Knowledge[(int)Keys.None + 1];
		}

		private CharacterComponent charComp;

		/// <summary>
		/// Entries named by a string (the controls' and skills' keys), beside the Keys entries.
		/// </summary>
		private Dictionary<string, object> values = new Dictionary<string, object>();

		/// <summary>
		/// Writes the entry of key; a null value removes it. Fails (false) on Keys.None.
		/// </summary>
		public bool Set(Keys key, object value)
		{
			// None marks an unset key property, so writes to it are refused and report false.
			if (key == Keys.None)
				return false;
			if (value == null)
				RemoveKnowledge(key);
			else
				AddKnowledge(key, value);
			return true;
		}

		public void AddOrUpdate(Keys key, object value)
		{
			Set(key, value);
		}

		public object Get(Keys key)
		{
			// Unwraps the stored Knowledge. An empty slot and Keys.None both give null.
			return key == Keys.None ? null : data[(int)key]?.obj;
		}

		public bool IsSet(Keys key)
		{
			// A stored false or 0 still counts as set, because only a null obj reads as unset.
			return Get(key) != null;
		}

		public bool Contains(Keys key)
		{
			return IsSet(key);
		}

		public bool GetBool(Keys key)
		{
			// Gives false when the key is unset or holds something other than a bool, so an absent
			// key and false read the same.
			return Get(key) is bool value && value;
		}

		public string GetString(Keys key)
		{
			// Any stored value is turned into text, so a Vector3 comes back as its ToString form.
			return Get(key)?.ToString();
		}

		public Vector3? GetVector3(Keys key)
		{
			// The as cast unboxes a stored Vector3 and gives null for any other type.
			return Get(key) as Vector3?;
		}

		public List<Vector3> GetVector3List(Keys key)
		{
			return Get(key) as List<Vector3>;
		}

		/// <summary>
		/// The object of the entry, or the object of the component held there.
		/// </summary>
		public GameObject GetGameObject(Keys key)
		{
			object value = Get(key);
			// A GameObject is returned as it is, a Component yields its GameObject, and anything
			// else gives null.
			return value as GameObject ?? (value as Component)?.GameObject;
		}

		public void Set<T>(string key, T value)
		{
			// String keys live only in values, apart from data. The indexer adds or overwrites,
			// and a null key throws.
			values[key] = value;
		}

		public void set<T>(string key, T value)
		{
			Set(key, value);
		}

		public void SetBool(string key, bool value)
		{
			// The bool is boxed into values, so TryGetValue<bool> and Get<bool> read it back.
			Set(key, value);
		}

		/// <summary>
		/// SetNil and Reset both remove the key, so later reads return the fallback. Removing an
		/// absent key does nothing.
		/// </summary>
		public void SetNil(string key)
		{
			values.Remove(key);
		}

		public void Reset(string key)
		{
			values.Remove(key);
		}

		public bool has(string key)
		{
			return values.ContainsKey(key);
		}

		public bool TryGetValue<T>(string key, out T value)
		{
			// Succeeds only when the key exists and its value is a T. A value of another type, or
			// a stored null, gives false and default(T).
			if (values.TryGetValue(key, out object obj) && obj is T typed)
			{
				value = typed;
				return true;
			}
			value = default(T);
			return false;
		}

		public T Get<T>(string key, T defaultValue)
		{
			// For example, after Set("range", 5), Get("range", 1f) returns 1f, because the boxed
			// int is not a float.
			return TryGetValue(key, out T value) ? value : defaultValue;
		}

		public T get<T>(string key)
		{
			// Falls back to default(T), which is null, 0 or false, when the key is absent or holds
			// another type.
			return Get(key, default(T));
		}

		public Vector3? GetVector3(string key)
		{
			// Null, not a zero vector, marks a missing entry or one of another type.
			return TryGetValue(key, out Vector3 value) ? value : (Vector3?)null;
		}

		public CharacterComponent MainTarget
		{
			// Kept in the Keys.MainTarget slot, so Clear or assigning null resets it. Any value
			// that is not a CharacterComponent reads as null.
			get { return Get(Keys.MainTarget) as CharacterComponent; }
			set { Set(Keys.MainTarget, value); }
		}

		/// <summary>
		/// Plain auto-properties, unlike MainTarget. They are not kept in data, so Clear leaves
		/// them as they are.
		/// </summary>
		public CharacterComponent ChampionTarget { get; set; }

		public CharacterComponent Objective { get; set; }

		/// <summary>
		/// Zones the AI keeps out of; callers fill and clear this same list.
		/// </summary>
		internal List<ZoneComponent> IgnoredZones { get; } = new List<ZoneComponent>();

		public GameObject SpawnPoint { get; set; }

		public bool IsBehindPlayer { get; set; }

		/// <summary>
		/// The blackboard of the object, null when it has none.
		/// </summary>
		public static BlackBoardComponent GetBBFor(GameObject gameObject)
		{
			// A null object gives null. When an object has several blackboards, only the first one
			// GetComponents returns is used.
			return gameObject?.GetComponents<BlackBoardComponent>().FirstOrDefault();
		}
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

	/// <summary>
	/// Knowledge of a blackboard kept over its reset.
	/// </summary>
	[System.Flags]
	public enum PersistentKeys
	{
		/// <summary>
		/// A flags enum, where None = 0 is the empty set.
		/// </summary>
		None = 0
	}
}
