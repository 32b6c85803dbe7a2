/*
 * Plain record of one heal that HealthComponent.Heal reads: Amount is added up to the maximum, a
 * Regen type is recorded as the last regen amount, and Healer and Skill pass into
 * HealReceivedEventArgs.
 */
using System.Runtime.CompilerServices;

using Ixtarex.Engine;

namespace Game
{
	internal class Healing
	{
		public enum Type
		{
			SkillHeal,
			Passive,
			Regen,
			OutOfCombat,
			HealthPickUp
		}

		public Type HealingType;
		public float Amount;
		public GameObject Healer;
		public SkillComponent Skill;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Healing()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Healing(GameObject healer, SkillComponent skill, float amount, Type type)
		{
			this.Healer = healer;
			this.Skill = skill;
			this.Amount = amount;
			this.HealingType = type;
		}
	}
}
