/*
 * Skill event arguments holding one MorphemeMessage, which is assigned through the Message setter
 * after the object is created.
 */
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;

namespace Game
{
	public class MorphemeMessageSentEventArgs : SkillEventArgs
	{
		private MorphemeMessage _message;

		[FastAccessValue(29)]
		public MorphemeMessage Message
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_message = value;
			}
		}
	}
}
