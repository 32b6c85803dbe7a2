using System;
using System.Runtime.CompilerServices;

using Ixtarex.Engine;
using Ixtarex.Util;

namespace Game
{
	/// <summary>
	/// This keeps both the GameObject and the CharacterComponent for each side. Set both so
	/// listeners reading either one agree.
	/// </summary>
	internal class DamageDealtEventArgs : RoutedEventArgs
	{
		public Damage.Type DamageType;
		public float Amount;
		public GameObject Inflictor;
		public CharacterComponent InflictorCharacter;
		public SkillComponent Skill;
		public SkillDamageComponent SkillDamage;
		public GameObject Receiver;
		public CharacterComponent ReceiverCharacter;
		public bool IsCriticalHit;
		/// <summary>
		/// Where the damage came from, as the constructor is given it.
		/// </summary>
		public Vector3 SourcePosition;
		/// <summary>
		/// Whether the damage comes from the skill's main damage or a subdamage; set by the one
		/// raising the event.
		/// </summary>
		public bool MainDamage;

		/// <summary>
		/// Here direction comes before sourcePosition, the reverse of Damage and
		/// DamageReceivedEventArgs. Both are Vector3, so a swapped call compiles without error.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public DamageDealtEventArgs(CharacterComponent inflictorCharacter, SkillComponent skill, SkillDamageComponent skillDamage, GameObject receiver, float amount,
			Damage.Type type, Vector3 direction, Vector3 sourcePosition, bool isCriticalHit)
		{
			this.InflictorCharacter = inflictorCharacter;
			this.Inflictor = inflictorCharacter != null ? inflictorCharacter.GameObject : null;
			this.Skill = skill;
			this.SkillDamage = skillDamage;
			this.Receiver = receiver;
			this.ReceiverCharacter = receiver != null ? receiver.GetComponent<CharacterComponent>() : null;
			this.Amount = amount;
			this.DamageType = type;
			this.IsCriticalHit = isCriticalHit;
			this.SourcePosition = sourcePosition;
		}
	}
}
