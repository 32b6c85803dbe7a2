/*
 * Achievement-type enum for analytics, declared with no members; its default is 0.
 */
namespace Game.Tracking
{
	public enum AchievementType
	{
	}
}
