/*
 * A purchase record holding an amount and an item type, both exposed through write-only properties
 * that have no getter.
 */
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
	public class BasicPurchaseInfo
	{
		private int amount;

		private string itemType;

		public int Amount
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public string ItemType
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public BasicPurchaseInfo()
		{
		}
	}
}
