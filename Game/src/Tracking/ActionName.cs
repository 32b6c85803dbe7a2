/*
 * Tracking action-name enum with no members; ToString of any value prints its number.
 */
namespace Game.Tracking
{
	public enum ActionName
	{
	}
}
