/*
 * Adds one to its registered achievement for each black-market purchase the profile reports
 * through OnBuyBlackMarketItem.
 */
using Ixtarex.Engine;

namespace Game
{
    public class BuyBlackMarketItemAchievement : AchievementMatcher
    {
        public override void Register(AchievementType type, AchievementData achi, PlayerProfileComponent profile)
        {
            if (!RegisteredAchievements.ContainsKey(achi.Id))
            {
                base.Register(type, achi, profile);
                // Removing the handler before adding it leaves a single subscription, so each
                // purchase is counted once.
                profile.OnBuyBlackMarketItem -= BuyBlackMarketItem;
                profile.OnBuyBlackMarketItem += BuyBlackMarketItem;
            }
        }
        public override void Unregister(AchievementType type, AchievementData achi, PlayerProfileComponent profile)
        {
            // The handler is detached before the base drops the id from the registered
            // achievements.
            profile.OnBuyBlackMarketItem -= BuyBlackMarketItem;
            base.Unregister(type, achi, profile);
        }
        void BuyBlackMarketItem(PlayerProfileComponent profile, BlackMarketSlot slot)
        {
            AddProgress(profile);
        }
    }
}
