/*
 * IapAction tracking enum, empty, so every value stays a plain number.
 */
namespace Game.Tracking
{
	public enum IapAction
	{
	}
}
