namespace Game
{
	/// <summary>
	/// The side of a character marked by a skill marker, seen from the player
	/// (SkillMarkerComponent.AllegianceType).
	/// </summary>
	public enum AllegianceType
	{
		Ally,
		Enemy
	}
}
