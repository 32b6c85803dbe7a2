using Ixtarex.Aspects;
using Ixtarex.DeltaDNA;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Diagnostics;
using Ixtarex.Sequences;
using Ixtarex.Templates;
using Ixtarex.Util;
using Game.Util;
using System;
using System.Collections.Generic;
using CategoryAttribute = System.ComponentModel.CategoryAttribute;

namespace Game
{
	/// <summary>
	/// Groups one or more targetables with an offset, so single and multi-target skills share one
	/// shape.
	/// </summary>
	public class Target
    {
		public List<ITargetable>	targets;
		public float				offset;
		/// <summary>
		/// No constructor sets calcTime, so it starts at 0.
		/// </summary>
		public float				calcTime;
		/// <summary>
		/// The place the target was made with (targetPos / endPos), null for a targetable alone.
		/// </summary>
		public Vector3?				position;

		/// <summary>
		/// Wraps the single targetable in a new one-item list with zero offset.
		/// </summary>
		public Target(ITargetable target)
		{
			this.targets = new List<ITargetable>() { target };
			this.offset = 0;
		}

		/// <summary>
		/// Stores the caller's list itself, not a copy, so later changes to that list show through
		/// this target.
		/// </summary>
		public Target(List<ITargetable> targets, Vector3 targetPos, float offset)
		{
			this.targets = targets;
			this.offset = offset;
			this.position = targetPos;
		}

		/// <summary>
		/// Starts with an empty target list and zero offset.
		/// </summary>
		public Target(GameObject owner, Vector3 endPos)
		{
			this.targets = new List<ITargetable>();
			this.offset = 0;
			this.position = endPos;
		}
    }

	internal class SkillTarget
	{
		public Target						target;
		public SkillComponent.SkillHudPositionId	skillIndex;
		
		public SkillTarget(Target target, SkillComponent.SkillHudPositionId skillIndex)
		{
			this.target = target;
			this.skillIndex = skillIndex;
		}
		
		/// <summary>
		/// skill is dereferenced for its HUD position, so it must not be null; the targetable
		/// becomes a one-item Target.
		/// </summary>
		public SkillTarget(ITargetable target, SkillComponent skill)
		{
			this.target = new Target(target);
			this.skillIndex = skill.SkillHudPosition;
		}

		/// <summary>
		/// The first targetable of the target, or null when it holds none.
		/// </summary>
		public ITargetable Target
		{
			get { return (target != null && target.targets != null && target.targets.Count > 0) ? target.targets[0] : null; }
		}

		/// <summary>
		/// The place the target was made with, if any.
		/// </summary>
		public Vector3? Position
		{
			get { return target != null ? target.position : null; }
		}
	}

	[Scriptable][Component("AI/Behavior/AITargeting")]
	internal class AITargetingComponent : Component, IFastAccess
	{
		public class AggroValues
		{
			private float playerPickedTarget;
			private float newTarget;
			private float defendingAssassin;
			private float defendingMarksman;
			private float defendingSupport;
			private float defendingFighter;
			private float defendingTank;
			private float fighterEnemy;
			private float tankEnemy;
			private float linearDecay;
			private float cap;
			private float weight;

			// The amount of aggro generated depends on the target
			// type of the aggro
			[Category("Tank")]
			public float PlayerPickedTarget
			{
				set { }
			}
			[Category("Tank")]
			public float NewTarget
			{
				set { }
			}
			[Category("Tank")]
			public float DefendingAssassin
			{
				set { }
			}
			[Category("Tank")]
			public float DefendingMarksman
			{
				set { }
			}
			[Category("Tank")]
			public float DefendingSupport
			{
				set { }
			}
			[Category("Tank")]
			public float DefendingFighter
			{
				set { }
			}
			[Category("Tank")]
			public float DefendingTank
			{
				set { }
			}
			[Category("NonTank")]
			public float FighterEnemy
			{
				set { }
			}
			[Category("NonTank")]
			public float TankEnemy
			{
				set { }
			}

			// The amount of aggro that goes down over time
			[Category("General")]
			public float LinearDecay
			{
				set { }
			}
			// The max aggro amount, even if the character does
			// something allowing them to score more
			[Category("General")]
			public float Cap
			{
				set { }
			}
			[Category("General")]
			public float Weight
			{
				set { }
			}
		}

		abstract private class Curve
		{
			public abstract float Calc(float input);

			protected void Print()
			{
			}

			private void Print(double input, int nbDecimals)
			{
			}
		}

		private class TrueFalseCurve : Curve
		{
			public TrueFalseCurve(object[] inputs)
			{
			}

			private float valueBeforeStep;
			private float valueAfterStep;

			protected float stepAt;

			/// <summary>
			/// A step: one value below stepAt, the other from it on.
			/// </summary>
			public override float Calc(float input)
			{
				return input < stepAt ? valueBeforeStep : valueAfterStep;
			}
		}

		private class Consideration
		{
			public Consideration(AITargetingComponent aiTargeting, string inputType, Curve curve)
			{
			}

			private AITargetingComponent aiTargeting;
			private Curve curve;
			private ConsiderationType type;
			private System.Random rand;

			private enum ConsiderationType
			{
				/// <summary>
				/// Undefined is 0, so it is the value of the type field until one is assigned.
				/// </summary>
				Undefined,
				DistanceToTarget,
				MoveDistance,
				DistanceToNearestEnemy,
				DistanceToNearestAlly,
				Health,
				TargetHealth,
				MaxHealthInFaction,
				TargetMaxHealthInFaction,
				IsCurrentTarget,
				IsTargetedBy,
				ElementalRelation,
				Buffs,
				Debuffs,
				TargetBuffs,
				TargetDebuffs,
				HasAnyBuff,
				HasAnyDebuff,
				HasAllBuffs,
				HasAllDebuffs,
				IsInvincible,
				IsTargetInvincible,
				NumberOfEnemiesNearby,
				NumberOfEnemies,
				CanCastAgain,
				ComboCount,
				Skill1Cooldown,
				Skill2Cooldown,
				Skill3Cooldown,
				Random,
				HealthShieldRatio,
				DistanceFromSecondaryPositionToNearestEnemy,
				DistanceFromSecondaryPositionToNearestAlly,
			}
		}

		private Dictionary<string, Consideration> considerations;

		private Dictionary<string, List<string>> presets;

		private Dictionary<string, string> skills;

		private Dictionary<string, HeroData> heroes;

		private HudHealthBarsComponent healthBars;
		private GameDatabase gameDatabase;

		private DatabaseLoader aiTargetingDatabaseLoader;

		private Dictionary<string, float> skillsInUse;
		public float lastEnemySkillTimestamp;

		private float timeBetweenEnemySkills;

		private GridComponent grid;
		private NavMeshComponent navMesh;
		private AreaPermissionComponent areaPermission;
		private ElementalScalerComponent elementalScaler;
		private GameplayComponent gameplay;
		private DifficultyComponent difficulty;

		private AggroValues aggro;
		private float TimeBetweenEnemySkills
		{
			set { }
		}
		public AggroValues Aggro
		{
			set { }
		}

		[Choice("Table_Values")]
		public string ConsiderationTable
		{
			set { }
		}
		private string considerationTableName;

		[Choice("Table_Values")]
		public string BehaviorTable
		{
			set { }
		}
		private string behaviorTableName;

		[Choice("Table_Values")]
		public string SkillTable
		{
			set { }
		}
		private string skillTableName;

		[Choice("Table_Values")]
		public string HeroTable
		{
			set { }
		}
		private string heroTableName;

		private class LinearCurve : BasicCurve
		{
			public LinearCurve(float min, float max) : base(min, max)
			{
			}

			private float slope;
			private float yIntercept;

			public override float Calc(float input)
			{
				return slope * System.Math.Min(System.Math.Max(input, minInput), maxInput) + yIntercept;
			}
		}

		/// <summary>
		/// Subclasses supply only CalcInRange; startOutput and endOutput hold the two ends of the
		/// output.
		/// </summary>
		abstract private class RangedCurve : BasicCurve
		{
			protected RangedCurve(float min, float max) : base(min, max)
			{
			}

			abstract protected float CalcInRange(float input);

			/// <summary>
			/// The input clamped to [minInput, maxInput] and brought to [0, 1] is handed to
			/// CalcInRange.
			/// </summary>
			public override float Calc(float input)
			{
				float range = maxInput - minInput;
				float t = range > 0f ? (System.Math.Min(System.Math.Max(input, minInput), maxInput) - minInput) / range : 0f;
				return CalcInRange(t);
			}

			protected float startOutput;
			protected float endOutput;
		}

		private class PowerCurve : RangedCurve
		{
			public PowerCurve(float min, float max) : base(min, max)
			{
			}

			public float exponent;

			protected override float CalcInRange(float input)
			{
				return startOutput + (endOutput - startOutput) * (float)System.Math.Pow(input, exponent);
			}
		}

		private class LogisticCurve : RangedCurve
		{
			protected double squeeze;
			protected double valueAtZero;
			protected double rangeModifier;
			protected bool increasing;

			public LogisticCurve(float min, float max) : base(min, max)
			{
			}

			/// <summary>
			/// An S-curve from startOutput to endOutput, centred on valueAtZero and as steep as
			/// squeeze; decreasing unless increasing is set.
			/// </summary>
			protected override float CalcInRange(float input)
			{
				double x = (input - valueAtZero) * rangeModifier;
				double s = 1.0 / (1.0 + System.Math.Exp(-squeeze * x));
				if (!increasing)
					s = 1.0 - s;
				return startOutput + (endOutput - startOutput) * (float)s;
			}
		}

		/// <summary>
		/// minInput and maxInput are shared by the linear, power and logistic curves, which all
		/// derive from this class.
		/// </summary>
		abstract private class BasicCurve : Curve
		{
			public BasicCurve(float min, float max)
			{
				minInput = min;
				maxInput = max;
			}

			protected float minInput;
			protected float maxInput;
			private float multiplier;
		}

		private class HeroData
		{
			/// <summary>
			/// Keyed by HUD position, so a hero holds at most one weight per skill slot.
			/// </summary>
			public Dictionary<SkillComponent.SkillHudPositionId, float> skills;

			public void AddSkill(SkillComponent.SkillHudPositionId skillIndex, float weight)
			{
			}
		}

		[Debug("AI")]
		static public bool EachSkillOnce
		{
			set { }
		}

		[Debug("AI")]
		static public bool EnemySkillsSpreadOut
		{
			set { }
		}

		[Debug("AI")]
		static public bool OnlyAlliesLeaveAoE
		{
			set { }
		}

		[Debug("AI")]
		static public bool UseAggro
		{
			set { }
		}

		[Debug("AI")]
		static public float ScoreForLeavingAoE
		{
			set { }
		}

		/// <summary>
		/// Both objects exist from construction, before any property setter or lifecycle callback
		/// runs on this component.
		/// </summary>
		public AITargetingComponent()
		{
			this.skillsInUse = new Dictionary<string, float>();
			this.aggro = new AggroValues();
		}

		protected override void OnCreate()
		{
		}

		public override void OnStart()
		{
		}

		public override void OnStop()
		{
			AIRemoved?.Invoke(this, EventArgs.Empty);
		}

		void IFastAccess.SetFastValue(int token, int level, object value)
		{
		}

		protected override void OnDestroy()
		{
		}

		private void AITargetingDatabaseChanged(Database database)
		{
		}

		protected void RefreshConsiderationTable(Database database)
		{
		}

		protected void RefreshBehaviorTable(Database database)
		{
		}

		protected void RefreshSkillTable(Database database)
		{
		}

		protected void RefreshHeroTable(Database database)
		{
		}

		private void ComputeDirection(CharacterComponent ownerCharacter, Vector3 targetPos, ref bool shouldComputeDirection, ref Vector3 direction)
		{
		}

		private void RemovePreviousTargetIfDifferent(CharacterComponent ownerCharacter, BlackBoardComponent BB, SkillTarget newTarget, bool stopAutoAttack = true)
		{
		}

		public void MarkSkillUsed(SkillComponent skill)
		{
		}

		/// <summary>
		/// The character this AI attacks: the nearest live character hostile to its faction (a
		/// tower's AI: the target its tower picked within its range). It becomes the blackboard's
		/// main target; null (and no main target) when there is none.
		/// </summary>
		public CharacterComponent FindTarget(BlackBoardComponent BB)
		{
			CharacterComponent ownerCharacter = GameObject.GetComponent<CharacterComponent>();
			CharacterComponent target = null;
			float targetDistance = float.MaxValue;
			TowerComponent tower = GameObject.GetComponent<TowerComponent>();
			if (tower != null)
			{
				target = tower.Target;
			}
			else if (ownerCharacter != null && ownerCharacter.Faction != null)
			{
				foreach (CharacterComponent character in World.Root.GetComponentsInChildren<CharacterComponent>())
				{
					if (character == ownerCharacter || character.Health == null || !character.Health.Alive || !ownerCharacter.Faction.IsHostile(character.GameObject))
						continue;

					float distance = Vector3.DistanceSq(character.Position, ownerCharacter.Position);
					if (distance < targetDistance)
					{
						target = character;
						targetDistance = distance;
					}
				}
			}

			if (BB.MainTarget != target)
				BB.MainTarget = target;
			return target;
		}

		/// <summary>
		/// Raised when the AI is taken off its character; its tree's actions drop their target.
		/// </summary>
		public event EventHandler AIRemoved;

		/// <summary>
		/// Zones the AI defends: avoided by its approach; a priority zone is avoided even when
		/// entered unexpectedly twice.
		/// </summary>
		internal List<ZoneComponent> ZonesToProtect { get; } = new List<ZoneComponent>();
		internal List<ZoneComponent> PriorityZonesToProtect { get; } = new List<ZoneComponent>();

		/// <summary>
		/// Zones a forced skill use released: no longer avoided.
		/// </summary>
		internal List<ZoneComponent> CasterReleasedZones { get; } = new List<ZoneComponent>();

		/// <summary>
		/// A zone the AI may run through to attack from its edge; null for none.
		/// </summary>
		internal ZoneComponent RunThroughZone { get; set; }

		/// <summary>
		/// Target searches run since the last move order (the tree's find-attack-target block
		/// counts them).
		/// </summary>
		internal int ExecutionsCount { get; set; }

		/// <summary>
		/// The zones a search found.
		/// </summary>
		internal class ZoneSearch
		{
			public List<ZoneComponent> InRadius = new List<ZoneComponent>();
		}

		/// <summary>
		/// The level's zones that hold the position or the point one step along the direction
		/// (the caller looks behind its character).
		/// </summary>
		internal ZoneSearch FindUnexpectedZones(Vector3 position, Vector3 direction)
		{
			ZoneSearch found = new ZoneSearch();
			foreach (ZoneComponent zone in World.Root.GetComponentsInChildren<ZoneComponent>())
			{
				if (zone.Contains(position) || zone.Contains(position + direction))
					found.InRadius.Add(zone);
			}
			return found;
		}

		/// <summary>
		/// The destination to go to outside the zones: dest itself when no zone holds it, null
		/// when one does.
		/// </summary>
		internal Vector3? AddDestinationOutsideZone(Vector3 dest, List<ZoneComponent> zones)
		{
			return zones.Exists(zone => zone.Contains(dest)) ? (Vector3?)null : dest;
		}

		/// <summary>
		/// These debug switches are static, so changing one affects every AITargetingComponent at
		/// once.
		/// </summary>
		static private bool eachSkillOnce;
		static private bool enemySkillsSpreadOut;
		static private bool onlyAlliesLeaveAoE;
		static private bool useAggro;

		static private float scoreForLeavingAoE;
	}
}
