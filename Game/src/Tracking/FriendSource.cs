/*
 * Friend source for tracking; Other, value 0, is its only member.
 */
namespace Game.Tracking
{
	public enum FriendSource
	{
		Other
	}
}
