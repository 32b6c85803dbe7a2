using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Bridges.Gacha.VO;

namespace UserInterface.Menus.Gacha.Controls
{
	/// <summary>
	/// Payment tile of one gacha: a tap on it asks for a pull of its gacha paid with its payment
	/// (the gacha menu's OnGachaPurchase), as the shard tile asks for a shard summon.
	/// </summary>
	public class GachaPaymentItem : Sprite
	{
		public delegate void GachaPurchaseDelegate(GachaPaymentItem item);

		/// <summary>
		/// Static like the shard tile's OnChampionShardsSummon: the tile passes itself.
		/// </summary>
		internal static event GachaPurchaseDelegate OnGachaPurchase;

		/// <summary>
		/// The gacha and the payment index the tile pays with.
		/// </summary>
		public GachaVO GachaVO { get; set; }

		public GachaPaymentItem()
		{
			TouchEnd += PurchaseBtnTouchEnd;
		}

		private void PurchaseBtnTouchEnd(object sender, TouchEventArgs touchEvent)
		{
			OnGachaPurchase?.Invoke(this);
		}
	}
}
