namespace Game.Tracking
{
	public enum AchievementStatus
	{
	}
}
