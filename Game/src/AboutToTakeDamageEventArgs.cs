/*
 * Carries a pending hit to listeners before health changes. Damage and Target stay writable, and
 * IsCancelled lets a listener stop the hit. The remaining properties are copies taken from the
 * Damage when the args are built.
 */
using System;
using System.Runtime.CompilerServices;

using Ixtarex.Engine;

namespace Game
{
	internal class AboutToTakeDamageEventArgs : EventArgs
	{
		/// <summary>
		/// HealthComponent copies this back over its own damage after each listener round, so
		/// assigning a different Damage here replaces the hit that is then applied.
		/// </summary>
		private Damage damage;
		private GameObject target;

		internal Damage Damage
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return damage;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				damage = value;
			}
		}

		public GameObject Target
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return target;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				target = value;
			}
		}

		/// <summary>
		/// Inflictor through IsCritical are read-only snapshots: editing Damage.Amount after
		/// construction leaves DamageAmount at its old value.
		/// </summary>
		public GameObject Inflictor
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		public GameObject Skill
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		public SkillDamageComponent SkillDamage
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		public Damage.Type DamageType
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		public float DamageAmount
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		public bool IsCritical
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		/// <summary>
		/// Set by a listener that holds the hit back (an endure defers it): the health takes none
		/// of it now.
		/// </summary>
		internal bool IsCancelled
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
			[MethodImpl(MethodImplOptions.NoInlining)]
			set;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public AboutToTakeDamageEventArgs(Damage damage, GameObject target)
		{
			this.damage = damage;
			this.target = target;
			this.Inflictor = damage.Inflictor;
			// Exposes the skill's GameObject rather than the component, and stays null when the
			// hit has no skill.
			this.Skill = damage.Skill != null ? damage.Skill.GameObject : null;
			this.SkillDamage = damage.SkillDamage;
			this.DamageType = damage.DamageType;
			this.DamageAmount = damage.Amount;
			this.IsCritical = damage.IsCriticalHit;
		}
	}
}
