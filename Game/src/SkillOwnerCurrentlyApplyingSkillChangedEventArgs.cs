/*
 * Skill event arguments carrying the game object of the skill now being applied, which is assigned
 * through the ApplyingSkill setter after construction.
 */
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using Ixtarex.Engine;

namespace Game
{
	public class SkillOwnerCurrentlyApplyingSkillChangedEventArgs : SkillEventArgs
	{
		private GameObject _applyingSkill;

		[FastAccessValue(29)]
		public GameObject ApplyingSkill
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_applyingSkill = value;
			}
		}
	}
}
