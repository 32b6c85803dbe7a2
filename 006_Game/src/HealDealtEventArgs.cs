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
		private float amount;

		public SkillComponent Skill
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public GameObject Receiver
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public float Amount
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public HealDealtEventArgs(SkillComponent skill, GameObject receiver, float amount)
		{
		}
	}
}
