/*
 * Mission-source enum for tracking with no members; casts accept any integer.
 */
namespace Game.Tracking
{
	public enum MissionSource
	{
	}
}
