/*
 * A pulled character's state: other code may override its position, while it cannot move, rotate,
 * slide to a destination or auto-attack; entering and exiting do nothing.
 */
namespace Game.Character
{
	class PulledState : CharacterState
	{
		public override void Enter()
		{
		}

		public override void Exit()
		{
		}

		public override bool CanOverridePosition
		{
			get
			{
				return true;
			}
		}

		public override bool CanSlideToDestination
		{
			get
			{
				return false;
			}
		}

		public override bool CanMove
		{
			get
			{
				return false;
			}
		}

		public override bool CanRotate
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
