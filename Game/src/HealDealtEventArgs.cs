/*
 * Carries a dealt heal's skill, receiver and amount to listeners; each property reads or replaces
 * its backing field with no checks, so a handler that sets one changes what later handlers of the
 * same instance see.
 */
using System;
using System.Runtime.CompilerServices;

using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// All three values are supplied together through the constructor, in the order skill,
	/// receiver, amount.
	/// </summary>
	internal class HealDealtEventArgs : EventArgs
	{
		private SkillComponent skill;
		private GameObject receiver;
		/// <summary>
		/// The amount is stored as given, with no clamping, so zero or negative values pass through
		/// unchanged.
		/// </summary>
		private float amount;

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

		public GameObject Receiver
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return receiver;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				receiver = value;
			}
		}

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

		/// <summary>
		/// A null skill or receiver is stored as null.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public HealDealtEventArgs(SkillComponent skill, GameObject receiver, float amount)
		{
			this.skill = skill;
			this.receiver = receiver;
			this.amount = amount;
		}
	}
}
