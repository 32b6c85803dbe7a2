/*
 * Match-interaction enum for tracking, empty; any value prints as its number.
 */
namespace Game.Tracking
{
	public enum MatchInteraction
	{
	}
}
