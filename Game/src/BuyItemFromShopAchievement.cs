/*
 * Adds one to its registered achievement for each shop purchase the profile reports from the tab
 * named by TabName.
 */
using Ixtarex.Engine;

namespace Game
{
    public class BuyItemFromShopAchievement : AchievementMatcher
    {
        string tabName;
        public string TabName { set { tabName = value; } }
        public override void Register(AchievementType type, AchievementData achi, PlayerProfileComponent profile)
        {
            if (!RegisteredAchievements.ContainsKey(achi.Id))
            {
                base.Register(type, achi, profile);
                // Removing the handler before adding it keeps a single subscription of this
                // handler on the profile event.
                profile.OnBuyItemFromShop -= BuyItemFromShop;
                profile.OnBuyItemFromShop += BuyItemFromShop;
            }
        }
        public override void Unregister(AchievementType type, AchievementData achi, PlayerProfileComponent profile)
        {
            profile.OnBuyItemFromShop -= BuyItemFromShop;
            base.Unregister(type, achi, profile);
        }
        void BuyItemFromShop(PlayerProfileComponent profile, string tabName)
        {
            // Tab names are compared with ordinal string equality. If TabName was never set, only
            // a null tab name matches.
            if(this.tabName == tabName)
                AddProgress(profile);
        }
    }
}
