/*
 * Skill event arguments carrying a single SkillComponent.SkillHudPositionId value, which is
 * assigned through the property setter after construction.
 */
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;

namespace Game
{
	public class AnySkillStartedEventArgs : SkillEventArgs
	{
		private SkillComponent.SkillHudPositionId _skillHudPosition;

		[FastAccessValue(30)]
		public SkillComponent.SkillHudPositionId SkillHudPosition
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_skillHudPosition = value;
			}
		}
	}
}
