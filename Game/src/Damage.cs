/*
 * Describes one hit: who dealt it, with which skill, how much, of what kind, and the positions
 * tied to it. HealthComponent.ApplyDamage passes it by reference to damage modifiers and to
 * about-to-take-damage listeners, which may edit its fields or replace it. It then reads the final
 * fields to lower health and to build DamageReceivedEventArgs.
 */
using System;
using System.Runtime.CompilerServices;

using Game.Util;

using Ixtarex.Engine;
using Ixtarex.Sequences;

namespace Game
{
	public class Damage
	{
		/// <summary>
		/// Each value is a separate bit so one hit can carry several kinds; test membership with
		/// (type &amp; flag) != 0, as ApplyDamage does for DOT.
		/// </summary>
		[Flags]
		[Scriptable]
		public enum Type
		{
			AutoAttackRange = 1, // if you add types here please update Damage combined type calculation for Range and Melee (1 << 1 + 1 << 2 + ... )
			AutoAttackMelee = 2, // if you add types here please update Damage combined type calculation for Range and Melee (1 << 1 + 1 << 2 + ... )
			SkillMeleeAttack = 4,
			SkillRangeAttack = 8,
			SkillAuraDamage = 16,
			SkillAOEDamage = 32,
			Reflection = 64,
			DOT = 128,
			Endure = 256,
			Special = 512,
			/// <summary>
			/// Melee is 2 | 4 = 6 and Range is 1 | 8 = 9, so (SkillRangeAttack &amp; Range) != 0
			/// holds while (SkillRangeAttack &amp; Melee) == 0.
			/// </summary>
			Melee = AutoAttackMelee | SkillMeleeAttack,
			Range = AutoAttackRange | SkillRangeAttack
		}

		private Type damageType;
		private float amount;
		private GameObject inflictor;
		private SkillComponent skill;
		private SkillDamageComponent skillDamage;
		private bool isCriticalHit;
		private ElementalRelation elementalRelation;
		private Vector3 sourcePosition;
		private Vector3 direction;
		/// <summary>
		/// Copied unchanged into DamageReceivedEventArgs.KillingBlow by ApplyDamage.
		/// </summary>
		private Vector3 killingBlow;

		public Type DamageType
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return damageType;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				damageType = value;
			}
		}

		/// <summary>
		/// The raw value before HealthComponent applies its incoming multiplier or override;
		/// whatever damage modifiers take off it is reported as soaked by shield.
		/// </summary>
		public float Amount
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return amount;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				amount = value;
			}
		}

		public GameObject Inflictor
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return inflictor;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				inflictor = value;
			}
		}

		public SkillComponent Skill
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return skill;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				skill = value;
			}
		}

		internal SkillDamageComponent SkillDamage
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return skillDamage;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				skillDamage = value;
			}
		}

		public Vector3 SourcePosition
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return sourcePosition;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				sourcePosition = value;
			}
		}

		public Vector3 Direction
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return direction;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				direction = value;
			}
		}

		public Vector3 KillingBlow
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return killingBlow;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				killingBlow = value;
			}
		}

		public bool IsCriticalHit
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return isCriticalHit;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				isCriticalHit = value;
			}
		}

		public ElementalRelation ElementalRelation
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return elementalRelation;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				elementalRelation = value;
			}
		}

		/// <summary>
		/// Leaves every field at its default: Amount 0, no type bit set, null inflictor and skill,
		/// zero vectors, not critical.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public Damage()
		{
		}

		/// <summary>
		/// Copies each argument straight into its field with no checks; isCriticalHit is false when
		/// omitted.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal Damage(
			GameObject inflictor, SkillComponent skill, SkillDamageComponent skillDamage,
			float amount, Type type, Vector3 sourcePosition, Vector3 direction, Vector3 killingBlow,
			ElementalRelation elementalRelation, bool isCriticalHit = false
			)
		{
			this.inflictor = inflictor;
			this.skill = skill;
			this.skillDamage = skillDamage;
			this.amount = amount;
			this.damageType = type;
			this.sourcePosition = sourcePosition;
			this.direction = direction;
			this.killingBlow = killingBlow;
			this.elementalRelation = elementalRelation;
			this.isCriticalHit = isCriticalHit;
		}
	}
}
