/*
 * MobaAction tracking enum with no members, so every value is unnamed.
 */
namespace Game.Tracking
{
	public enum MobaAction
	{
	}
}
