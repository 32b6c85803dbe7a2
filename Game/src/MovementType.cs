namespace Game
{
	/// <summary>
	/// The kind of a skill movement (template-set on SkillMovementComponent and handed to the
	/// movement it starts).
	/// </summary>
	public enum MovementType
	{
	}
}
