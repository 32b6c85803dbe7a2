/*
 * Chat-interaction tracking enum without members; any integer cast to it stays unnamed.
 */
namespace Game.Tracking
{
	public enum ChatInteraction
	{
	}
}
