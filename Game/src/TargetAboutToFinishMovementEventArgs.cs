/*
 * Skill event for a target nearing the end of its movement; Object, Interrupted and
 * IsRequestedPosition are write-only properties.
 */
using Ixtarex.Aspects;

namespace Game
{
	internal class TargetAboutToFinishMovementEventArgs : SkillEventArgs
	{
		private Ixtarex.Engine.GameObject targetObject;

		public Ixtarex.Engine.GameObject Object
		{
			set
			{
			}
		}

		private bool interrupted;

		public bool Interrupted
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
	}
}
