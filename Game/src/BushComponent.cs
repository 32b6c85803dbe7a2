using Ixtarex.Engine;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Ixtarex.Util;
using Ixtarex.Collections;
using Ixtarex.Logs;
using Ixtarex.OnlinePlatform;
using Ixtarex.Templates;
using System.Runtime;








using Ixtarex.Aspects;
using Component = Ixtarex.Engine.Component;

namespace Game
{
	/// <summary>
	/// if player outside the bush will be visible for others if they are inside the same.
	/// Otherwise will be visible only for him.
	/// </summary>
	[Component("Gameplay/Bush")]
	class BushComponent : Component, IFastAccess
	{
#pragma warning disable 223

		// Gameplay
		Ixtarex.Engine.AxisBox2 zone2D;

		/// <summary>
		/// One sound per relation of the entering object: the player itself, an ally or an enemy.
		/// </summary>
		string playerInteractionSound;
		string allyInteractionSound;
		string enemyInteractionSound;

		/// <summary>
		/// Bushes that continue this Bush in a tunnel fashion
		/// </summary>
		/// <remarks>All bushes which are in the same tunnel should be connected everyone with others </remarks>


		List<BushComponent> connectedBushesList;
 #pragma warning restore 223

		List<IFactionVisible> factionVisibleObjectsInsideBush;

		FactionComponent playerFaction;
		FactionComponent enemyFaction;
		[NoInlining]
		public BushComponent()
		{
		}
		/// <summary>
		/// The bush's edges on the ground are its zone laid at its place (the zone's Y is the
		/// world's Z).
		/// </summary>
		[NoInlining]
		public override void OnStart()
		{
			float minX = float.MaxValue, maxX = float.MinValue, minY = float.MaxValue, maxY = float.MinValue;
			ExtendTo(ref minX, ref maxX, Position.X + zone2D.Min.X);
			ExtendTo(ref minX, ref maxX, Position.X + zone2D.Max.X);
			ExtendTo(ref minY, ref maxY, Position.Z + zone2D.Min.Y);
			ExtendTo(ref minY, ref maxY, Position.Z + zone2D.Max.Y);
			minEdge = new Vector2(minX, minY);
			maxEdge = new Vector2(maxX, maxY);
			grid = World.Root.GetComponent<GridComponent>(true);
		}
		[NoInlining]
		private void ExtendTo(ref float minValue, ref float maxValue, float newPoint)
		{
			if (newPoint < minValue)
				minValue = newPoint;
			if (newPoint > maxValue)
				maxValue = newPoint;
		}

		GridComponent grid;
		List<IFactionVisible> objectsAround;

		/// <summary>
		/// The objects the grid places around the bush enter it when they stand inside its edges,
		/// and leave it when they no longer do.
		/// </summary>
		public override void OnUpdate()
		{
			if (grid == null || !grid.HasGrid)
				return;
			Vector2 center = (minEdge + maxEdge) * 0.5f;
			objectsAround?.Clear();
			grid.FindFactionVisibleObjectsAround(new Vector3(center.X, 0f, center.Y), System.Math.Max(maxEdge.X - center.X, maxEdge.Y - center.Y), ref objectsAround,
				o => !o.IsDead && new AxisBox2(minEdge, maxEdge).Contains(new Vector2(o.Position.X, o.Position.Z)));
			foreach (IFactionVisible inside in objectsAround)
				if (!Has(inside))
					OnEnterBush(inside);
			if (factionVisibleObjectsInsideBush != null)
				foreach (IFactionVisible inside in new List<IFactionVisible>(factionVisibleObjectsInsideBush))
					if (!objectsAround.Contains(inside))
						OnExitBush(inside);
		}

		/// <summary>
		/// The object is hidden in the bush and the bush becomes its own.
		/// </summary>
		[NoInlining]
		public void OnEnterBush(IFactionVisible factionVisibleObject)
		{
			Add(factionVisibleObject, false);
			factionVisibleObject.SetBush(this);
		}
		[NoInlining]
		public void OnExitBush(IFactionVisible factionVisibleObject)
		{
			factionVisibleObjectsInsideBush?.Remove(factionVisibleObject);
			revealedObjectsInsideBush.Remove(factionVisibleObject);
			if (factionVisibleObject.Bush == this)
				factionVisibleObject.SetBush(null);
		}

		/// <summary>
		/// An object inside the bush is hidden from an observer of another faction, unless it was
		/// revealed or the observer stands in the same bush or one connected to it.
		/// </summary>
		public bool Hides(IFactionVisible factionVisibleObject, IFactionVisible observer)
		{
			return IsVisibilityActive && Has(factionVisibleObject) && !revealedObjectsInsideBush.Contains(factionVisibleObject) &&
				observer.Faction != factionVisibleObject.Faction && observer.Bush != this &&
				(connectedBushesList == null || !connectedBushesList.Contains(observer.Bush));
		}
		[NoInlining]
		void CharacterAutoAttackSkillActivation(object sender, SkillTriggerEventArgs e)
		{
		}
		[NoInlining]
		void CharacterSkillActivationWithTarget(object sender, SkillTriggerWithTargetEventArgs e)
		{
		}
		[NoInlining]
		void UpdateVisibilityProvider(SkillComponent startedSkill, GameObject target)
		{
		}
		[NoInlining]
		public void AddVisibilityProvider(GameObject goToMakeVisible, GameObject target)
		{
		}
		[NoInlining]
		void PlayInteractionSound(IFactionVisible factionVisibleObject)
		{
		}
		[NoInlining]
		void OnSkillStarted(SkillComponent skill)
		{
		}
		[NoInlining]
		void OnSkillFinished(SkillComponent skill)
		{
		}
		/// <summary>
		/// Browsable(false) keeps the zone out of property editors.
		/// </summary>
		[Browsable(false)]
		public AxisBox2 Zone2D
		{
			[NoInlining]
			set
			{
				zone2D = value;
			}
		}
		/// <summary>
		/// The Sound attribute marks these strings as sound names.
		/// </summary>
		[Ixtarex.Util.Sound]
		public string PlayerInteractionSound
		{
			[NoInlining]
			set
			{
			}
		}
		[Ixtarex.Util.Sound]
		public string AllyInteractionSound
		{
			[NoInlining]
			set
			{
			}
		}
		[Ixtarex.Util.Sound]
		public string EnemyInteractionSound
		{
			[NoInlining]
			set
			{
			}
		}
		public Time VisibilityRevealDuration
		{
			[NoInlining]
			set
			{
			}
		}
		/// <summary>
		/// Setter only. The remark on connectedBushesList asks that every bush in a tunnel lists
		/// every other one, so each member must be given all the others.
		/// </summary>
		List<BushComponent> connectedBushes
		{
			[NoInlining]
			set
			{
				connectedBushesList = value;
			}
		}
		/// <summary>
		/// Private setters, so only this bush can change its edges.
		/// </summary>
		public Vector2 minEdge
		{
			get { return minEdgeValue; }
			[NoInlining]
			private set
			{
				minEdgeValue = value;
			}
		}
		Vector2 minEdgeValue;
		public Vector2 maxEdge
		{
			get { return maxEdgeValue; }
			[NoInlining]
			private set
			{
				maxEdgeValue = value;
			}
		}
		Vector2 maxEdgeValue;
		public Vector3 Position { get { return GameObject.WorldPosition; } }
		/// <summary>
		/// Objects inside the bush that are shown to everyone all the same (a teleport into the
		/// bush reveals the drone).
		/// </summary>
		System.Collections.Generic.HashSet<IFactionVisible> revealedObjectsInsideBush = new System.Collections.Generic.HashSet<IFactionVisible>();

		/// <summary>
		/// True while the bush hides what is inside it.
		/// </summary>
		public bool IsVisibilityActive { get; set; } = true;

		/// <summary>
		/// Set by the grid when the last character it knew inside has left.
		/// </summary>
		public bool IsOut { get; set; }

		/// <summary>
		/// The characters the grid knows inside the bush.
		/// </summary>
		public List<CharacterComponent> CharactersInBush { get; } = new List<CharacterComponent>();

		public bool Has(IFactionVisible factionVisibleObject)
		{
			return factionVisibleObjectsInsideBush != null && factionVisibleObjectsInsideBush.Contains(factionVisibleObject);
		}

		/// <summary>
		/// Puts the object inside the bush, shown to everyone or hidden as the bush hides.
		/// </summary>
		public void Add(IFactionVisible factionVisibleObject, bool visible)
		{
			if (factionVisibleObjectsInsideBush == null)
				factionVisibleObjectsInsideBush = new List<IFactionVisible>();
			if (!factionVisibleObjectsInsideBush.Contains(factionVisibleObject))
				factionVisibleObjectsInsideBush.Add(factionVisibleObject);
			SetVisibility(factionVisibleObject, visible);
		}

		public void SetVisibility(IFactionVisible factionVisibleObject, bool visible)
		{
			if (visible)
				revealedObjectsInsideBush.Add(factionVisibleObject);
			else
				revealedObjectsInsideBush.Remove(factionVisibleObject);
		}

		#region IFastAccess implementation
		[NoInlining]
		void IFastAccess.SetFastValue (int token, int level, object value)
		{
		}
		#endregion
		/// <summary>
		/// Static, so one map is shared by every bush.
		/// </summary>
		static Dictionary<FastTokenKey , int> __FastAccessMap;
	}
}
