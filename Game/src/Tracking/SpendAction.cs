/*
 * Spend-action tracking enum with no members; its values stay plain integers.
 */
namespace Game.Tracking
{
	public enum SpendAction
	{
	}
}
