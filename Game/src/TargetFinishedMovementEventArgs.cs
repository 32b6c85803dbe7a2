/*
 * Skill event for a target that has finished moving, with write-only Object, IsRequestedPosition
 * and IsInterrupted properties.
 */
namespace Game
{
	internal class TargetFinishedMovementEventArgs : SkillEventArgs
	{
		private Ixtarex.Engine.GameObject targetObject;

		public Ixtarex.Engine.GameObject Object
		{
			set
			{
			}
		}

		private bool isRequestedPosition;

		public bool IsRequestedPosition
		{
			set
			{
			}
		}

		private bool isInterrupted;

		public bool IsInterrupted
		{
			set
			{
			}
		}
	}
}
