/*
 * Only moving and auto-attacking are overridden, both refused; the rest stays with CharacterState.
 */
using Ixtarex;
using Ixtarex.Engine;

namespace Game.Character
{
	class SilencedState : CharacterState
	{
		public override bool CanMove
		{
			get
			{
				return false;
			}
		}

		public override bool CanUseAutoAttack
		{
			get
			{
				return false;
			}
		}
	}
}
