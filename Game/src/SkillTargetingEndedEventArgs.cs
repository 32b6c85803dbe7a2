/*
 * Skill event arguments with a single cancellation flag. The constructor requires the flag, and
 * the Canceled setter can replace it afterwards. No parameterless constructor exists.
 */
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;

namespace Game
{
	public class SkillTargetingEndedEventArgs : SkillEventArgs
	{
		private bool _canceled;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public SkillTargetingEndedEventArgs(bool canceled)
		{
			_canceled = canceled;
		}

		[FastAccessValue(29)]
		public bool Canceled
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_canceled = value;
			}
		}
	}
}
