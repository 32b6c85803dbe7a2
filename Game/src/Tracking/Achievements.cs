/*
 * Enum of tracked achievements with no members; its values are bare integers.
 */
namespace Game.Tracking
{
	public enum Achievements
	{
	}
}
