/*
 * Transaction-source tracking enum, declared empty; a cast of any integer is allowed.
 */
namespace Game.Tracking
{
	public enum TransactionSource
	{
	}
}
