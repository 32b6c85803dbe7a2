using System;

namespace Game.Movements
{
	/// <summary>
	/// What a character state (a status effect) forbids to the character's movement and skills,
	/// given per state by the unit's CharacterStates file. The members are distinct bits.
	/// </summary>
	[Flags]
	public enum MovementConstraint
	{
		None = 0,
		/// <summary>
		/// A skill is not started without a target; the character's forward request then follows
		/// the target's movement.
		/// </summary>
		BlockSkillWithoutTarget = 1 << 0,
	}
}
