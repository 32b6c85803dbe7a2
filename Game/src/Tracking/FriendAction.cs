/*
 * Friend actions for tracking: RequestSent is 0 and the default, RequestEnd 1.
 */
namespace Game.Tracking
{
	public enum FriendAction
	{
		RequestSent,
		RequestEnd
	}
}
