using System;
using System.Runtime.CompilerServices;

using Ixtarex.Aspects;
using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// Every field is public and mutable, so a handler that changes one affects later handlers of
	/// the same instance.
	/// </summary>
	[FastAccess]
	public class DamageReceivedEventArgs : EventArgs, IFastAccess
	{
		public Damage.Type DamageType;
		public float Amount;
		/// <summary>
		/// The shield-soaked amount is a separate field from Amount. Keep the two apart when
		/// summing damage.
		/// </summary>
		public float DamageAmountSoakedByShield;
		public GameObject Inflictor;
		public SkillComponent Skill;
		internal SkillDamageComponent SkillDamage;
		public bool IsCriticalHit;
		public bool IsLethalHit;
		public bool IsForceKill;
		public ElementalRelation ElementalRelation;
		/// <summary>
		/// Where the damage came from, the way it went and the push of a killing blow, as the
		/// constructor is given them.
		/// </summary>
		public Vector3 SourcePosition;
		public Vector3 Direction;
		public Vector3 KillingBlow;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public DamageReceivedEventArgs()
		{
		}

		/// <summary>
		/// This takes sourcePosition before direction, the same order as the Damage constructor.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal DamageReceivedEventArgs(GameObject inflictor, SkillComponent skill, SkillDamageComponent skillDamage,
			float amount, float damageSoakedByShield, Damage.Type type, Vector3 sourcePosition, Vector3 direction, Vector3 killingBlow, 
			bool isCriticalHit, bool isLethalHit, bool isForceKill, ElementalRelation elementalRelation)
		{
			this.Inflictor = inflictor;
			this.Skill = skill;
			this.SkillDamage = skillDamage;
			this.Amount = amount;
			this.DamageAmountSoakedByShield = damageSoakedByShield;
			this.DamageType = type;
			this.IsCriticalHit = isCriticalHit;
			this.IsLethalHit = isLethalHit;
			this.IsForceKill = isForceKill;
			this.ElementalRelation = elementalRelation;
			this.SourcePosition = sourcePosition;
			this.Direction = direction;
			this.KillingBlow = killingBlow;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
		}

		/// <summary>
		/// No member of the event args is read by token, so every token is unknown.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		object IFastAccess.GetFastValue(int token, int level)
		{
			throw new FastAccessException(token);
		}
	}
}
