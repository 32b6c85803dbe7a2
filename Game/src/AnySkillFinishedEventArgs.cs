/*
 * Skill event arguments that record a SkillComponent.SkillHudPositionId and an interrupted flag.
 * Both values start at their defaults and are filled in through their setters after construction.
 */
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;

namespace Game
{
	public class AnySkillFinishedEventArgs : SkillEventArgs
	{
		private SkillComponent.SkillHudPositionId _skillHudPosition;

		private bool _interrupted;

		[FastAccessValue(29)]
		public SkillComponent.SkillHudPositionId SkillHudPosition
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_skillHudPosition = value;
			}
		}

		[FastAccessValue(30)]
		public bool Interrupted
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_interrupted = value;
			}
		}
	}
}
