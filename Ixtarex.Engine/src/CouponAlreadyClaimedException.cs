/*
 * Signals a coupon code this player has already claimed, optionally wrapping the cause.
 */
using System;

namespace Ixtarex.Engine
{
	public class CouponAlreadyClaimedException : Exception
	{
		public CouponAlreadyClaimedException(string text, Exception innerException = null) : base(text, innerException)
		{
		}
	}
}
