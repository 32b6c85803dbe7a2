/*
 * Redeem-result enum for tracking, declared empty; its values print as numbers.
 */
namespace Game.Tracking
{
	public enum RedeemResult
	{
	}
}
