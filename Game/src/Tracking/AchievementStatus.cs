namespace Game.Tracking
{
	/// <summary>
	/// Where the player stands on an achievement, in the order it goes through them.
	/// </summary>
	public enum AchievementStatus
	{
		LOCKED,
		ACTIVE,
		CLAIMABLE,
		CLAIMED,
	}
}
