/*
 * Tracked outcomes: Success 0, which is the default, then Failed 1, Abandonned 2.
 */
namespace Game.Tracking
{
	public enum Result
	{
		Success,
		Failed,
		Abandonned,
	}
}
