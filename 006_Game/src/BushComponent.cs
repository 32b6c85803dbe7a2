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
		[NoInlining]
		public override void OnStart()
		{
		}
		[NoInlining]
		private void ExtendTo(ref float minValue, ref float maxValue, float newPoint)
		{
		}
		[NoInlining]
		public void OnEnterBush(IFactionVisible factionVisibleObject)
		{
		}
		[NoInlining]
		public void OnExitBush(IFactionVisible factionVisibleObject)
		{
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
