/*
 * Hooks a profile's black-market purchase event at registration and passes 1 for each purchase to
 * the base AddValue for that profile, whatever the slot; Unregister removes the handler.
 */
namespace Game
{
	/// <summary>
	/// Adds 1 for each item bought, whatever the slot.
	/// </summary>
	public class BlackMarketLeaderboard : LeaderboardMatcher
	{
		public override void Register(PlayerProfileComponent profile, string leaderboardId)
		{
			profile.OnBuyBlackMarketItem += this.BuyBlackMarketItem;
			base.Register(profile, leaderboardId);
		}

		public override void Unregister(PlayerProfileComponent profile)
		{
			profile.OnBuyBlackMarketItem -= this.BuyBlackMarketItem;
			base.Unregister(profile);
		}

		private void BuyBlackMarketItem(PlayerProfileComponent profile, BlackMarketSlot slot)
		{
			base.AddValue(profile, 1, string.Empty);
		}
	}
}
