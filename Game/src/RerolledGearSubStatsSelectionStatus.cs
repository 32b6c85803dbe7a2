namespace Game
{
	/// <summary>
	/// The result of picking among rerolled gear sub-stats (RerolledGearSubStatsSelectionResponse.SubStatus). No value is named by the game's code yet.
	/// </summary>
	public enum RerolledGearSubStatsSelectionStatus
	{
	}
}
