/*
 * A scriptable buff-applying component for skills, registered under the "Skills/Buff" path. It
 * keeps settable flags for AI consideration, the elemental relation and immunity, and it holds
 * accuracy and resistance bonuses. It reports whether any of its buffs is still in progress by
 * scanning per-object counts. It names the root of its own game object as the applier of its
 * buffs, so the skill's owner, not the skill object, counts as the source.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Sequences;

namespace Game
{
	[Scriptable]
	[Component("Skills/Buff", false)]
	internal class SkillBuffComponent : BuffApplierComponent, ISkillTemplateConstantProvider, ISkillEffect, IFastAccess
	{
		private SkillComponent _skill;

		private bool _consideredByAI;

		private bool _ignoreElementalRelation;

		private bool _ignoreImmunity;

		private float _attackerAccuracyBonus;

		private float _defenderResistanceBonus;

		private bool _disableEffectInProgressCheck;

		/// <summary>
		/// Keys are affected objects and values are counts of buffs still being applied. A zero
		/// count is treated the same as a missing entry, so an entry does not have to be removed
		/// when its count drops to zero.
		/// </summary>
		private Dictionary<GameObject, int> buffsInProgress = new Dictionary<GameObject, int>();

		private ElementalScalerComponent elementalScaler;

		private GameplayComponent gameplay;

		[FastAccessValue(21)]
		public bool ConsideredByAI
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_consideredByAI = value;
			}
		}

		[FastAccessValue(22)]
		public bool IgnoreElementalRelation
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_ignoreElementalRelation = value;
			}
		}

		[FastAccessValue(23)]
		public bool IgnoreImmunity
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_ignoreImmunity = value;
			}
		}

		[FastAccessValue(24)]
		public float AttackerAccuracyBonus
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_attackerAccuracyBonus = value;
			}
		}

		[FastAccessValue(25)]
		public float DefenderResistanceBonus
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_defenderResistanceBonus = value;
			}
		}

		[FastAccessValue(26)]
		public bool DisableEffectInProgressCheck
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_disableEffectInProgressCheck = value;
			}
		}

		/// <summary>
		/// True while a buff of this component is still being applied to an object (a count above
		/// zero in buffsInProgress), unless DisableEffectInProgressCheck is set.
		/// </summary>
		public bool EffectInProgress
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				// The && short-circuits, so when the check is disabled the dictionary is never
				// scanned and the result is false. For example, counts {A: 0, B: 2} give true,
				// while an empty dictionary or counts that are all zero give false.
				return !_disableEffectInProgressCheck && buffsInProgress.Values.Any(count => count > 0);
			}
		}

		/// <summary>
		/// The skill's buffs are applied by the skill's owner, the root of the skill's object.
		/// </summary>
		protected override GameObject Applier
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return GameObject.Root();
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void OnStart()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void NotifyBuffAdded(GameObject affectedObject)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void BuffAppliedWasRemoved(GameObject affectedObject, BuffData buff)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void PreSendEvent(string eventName)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void PostSendEvent()
		{
		}
	}
}
