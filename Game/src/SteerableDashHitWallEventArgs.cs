/*
 * Skill event for a steerable dash against a wall, with write-only Object and Hit properties.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine;

namespace Game
{
	internal class SteerableDashHitWallEventArgs : SkillEventArgs
	{
		private Ixtarex.Engine.GameObject dashObject;

		public Ixtarex.Engine.GameObject Object
		{
			set
			{
			}
		}

		private bool hit;

		public bool Hit
		{
			set
			{
			}
		}
	}
}
