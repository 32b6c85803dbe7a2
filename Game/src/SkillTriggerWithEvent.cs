/*
 * Argument types for skill triggers raised by combat outcomes: a death, damage received, a heal
 * received, critical damage and lethal damage. Each type takes all of its values in its
 * constructor and exposes them through getters with private setters, so outside code can read them
 * but cannot change them. None of the types has a parameterless constructor, so every instance has
 * to be created with its values.
 */
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// Carries the game object that was killed. The constructor performs no check, so a null
	/// argument is stored as given.
	/// </summary>
	public class SkillTriggerOnDeathEventArgs : SkillEventArgs
	{
		private GameObject _killed;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public SkillTriggerOnDeathEventArgs(GameObject killed)
		{
			_killed = killed;
		}

		[FastAccessValue(29)]
		public GameObject Killed
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _killed;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set
			{
				_killed = value;
			}
		}
	}
	/// <summary>
	/// Reports one damage hit: who inflicted it, the amount, and how much of the hit a shield
	/// absorbed. Both floats are stored exactly as passed, with no check on their sign or range and
	/// no check on how they relate to each other.
	/// </summary>
	public class DamageReceivedSkillTriggerEventArgs : SkillEventArgs
	{
		private GameObject _inflictor;

		private float _amount;

		private float _amountSoakedByShield;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public DamageReceivedSkillTriggerEventArgs(GameObject inflictor, float amount, float amountSoakedByShield)
		{
			_inflictor = inflictor;
			_amount = amount;
			_amountSoakedByShield = amountSoakedByShield;
		}

		[FastAccessValue(29)]
		public GameObject Inflictor
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _inflictor;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set
			{
				_inflictor = value;
			}
		}

		[FastAccessValue(30)]
		public float Amount
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _amount;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set
			{
				_amount = value;
			}
		}

		[FastAccessValue(31)]
		public float AmountSoakedByShield
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _amountSoakedByShield;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set
			{
				_amountSoakedByShield = value;
			}
		}
	}


	/// <summary>
	/// Describes a heal received: the healer's game object, the SkillComponent that was used, and
	/// the amount healed.
	/// </summary>
	public class HealReceivedSkillTriggerEventArgs : SkillEventArgs
	{
		private float _amount;

		private GameObject _healer;

		private SkillComponent _usedSkill;

		/// <summary>
		/// The parameter order (healer, skill, amount) differs from the field order, but each
		/// argument goes to its matching field. The skill is exposed under the name Skill.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public HealReceivedSkillTriggerEventArgs(GameObject healer, SkillComponent skill, float amount)
		{
			_amount = amount;
			_healer = healer;
			_usedSkill = skill;
		}

		[FastAccessValue(29)]
		public float Amount
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _amount;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set
			{
				_amount = value;
			}
		}

		[FastAccessValue(30)]
		public GameObject Healer
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _healer;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set
			{
				_healer = value;
			}
		}

		[FastAccessValue(31)]
		public SkillComponent Skill
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _usedSkill;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set
			{
				_usedSkill = value;
			}
		}
	}
	/// <summary>
	/// Same shape as the damage-received arguments but without a shield figure; it records only the
	/// inflictor and the amount.
	/// </summary>
	public class CriticalDamageReceivedSkillTriggerEventArgs : SkillEventArgs
	{
		private GameObject _inflictor;

		private float _amount;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public CriticalDamageReceivedSkillTriggerEventArgs(GameObject inflictor, float amount)
		{
			_inflictor = inflictor;
			_amount = amount;
		}

		[FastAccessValue(29)]
		public GameObject Inflictor
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _inflictor;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set
			{
				_inflictor = value;
			}
		}

		[FastAccessValue(30)]
		public float Amount
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _amount;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set
			{
				_amount = value;
			}
		}
	}
	/// <summary>
	/// Records only the inflictor of the lethal hit; no damage amount is kept.
	/// </summary>
	public class LethalDamageReceivedSkillTriggerEventArgs : SkillEventArgs
	{
		private GameObject _inflictor;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public LethalDamageReceivedSkillTriggerEventArgs(GameObject inflictor)
		{
			_inflictor = inflictor;
		}

		[FastAccessValue(29)]
		public GameObject Inflictor
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _inflictor;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set
			{
				_inflictor = value;
			}
		}
	}
}
