namespace UserInterface.Bridges.PlayerProfile
{
	/// <summary>
	/// The level a gear filter asks for when it is given none (GearFilter.LevelMin): Mythical, the
	/// lowest, bounds nothing.
	/// </summary>
	public enum LevelRequirement
	{
		Mythical
	}
}
