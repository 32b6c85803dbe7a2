/*
 * Refund-reason tracking enum with no members; its default value is 0.
 */
namespace Game.Tracking
{
	public enum RefundReason
	{
	}
}
