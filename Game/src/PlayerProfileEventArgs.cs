using System;
using System.Collections.Generic;
using Ixtarex.Collections;
using Ixtarex.Engine;
using Ixtarex.Logs;
using Ixtarex.Templates;
using Ixtarex.Util;
using Newtonsoft.Json;
using System.Linq;
using Game.Tracking;

namespace Game
{
    /// <summary>
    /// Event args for when hard currency (2nd currency) is spent
    /// </summary>
    public class CurrencySpentArgs : EventArgs
    {
        public string Id { set; get; }
        public int Quantity { set; get; }
        //In online 2Currency = the second currency, this is kept for backwards compatibility
        public ItemName SecondCurrency { set; get; }
        public int QuantitySecondCurrency { set; get; }
        public SpendAction Action { set; get; }
        public int Level { set; get; }
        public Tracking.Screen Location { set; get; }
        //Raid
        public List<LevelRewardData> Bought { set; private get; }
        public LevelRewardData Item { set; private get; }
        //Shop
        /// <summary>
        /// The full list of items bought (should only contain gems packs)
        /// </summary>
        public List<ShopItem> ShopBought { set; private get; }
        /// <summary>
        /// The item on which the transaction was done
        /// </summary>
        public ShopItem ShopItem { set; private get; }
        public string BundleName { set; private get; } // name of the bundle if the bought object was from a bundle
        public string SummonLink { set; private get; }

        //Misc
        public bool IsTracked { set; private get; }
    }

    /// <summary>
    /// Carries one change to the energy named by ChangedEnergy, with the level type, scenario and
    /// mission it is tied to.
    /// </summary>
    public class EnergyChangedEventArgs : EventArgs
    {
        public string ChangedEnergy { set; get; }
        public int Delta { set; get; }
        public SpendAction Action { set; private get; }
        public IncomeSource Source { set; private get; }
        public LevelType LvlType { set; private get; }
        public string Scenario { set; private get; }
        public string Mission { set; private get; }
    }

    /// <summary>
    /// Both levels are sent so a handler can see a multi-level jump, for example 4 to 7.
    /// </summary>
    public class HeroLevelUpEventArgs : EventArgs
    {
        public HeroDef Hero { set; get; }
        public int OldLevel { set; get; }
        public int NewLevel { set; get; }
        /// <summary>
        /// The profile whose hero levelled up.
        /// </summary>
        public PlayerProfileComponent Profile { set; get; }
    }

    public class HeroAddXPEventArgs : EventArgs
    {
        public HeroDef Hero { set; get; }
        public int AddedXP { set; get; }
    }

    public class PlayerLevelUpEventArgs : EventArgs
    {
        public int OldLevel { set; get; }
        public int NewLevel { set; get; }
        public int OldAmountEnergy { set; private get; }
        public int HardCurrReward { set; get; }
        public string FedID { set; get; }
    }

    /// <summary>
    /// Tracking for inventory item purchase
    /// </summary>
    public class BuyItemEventArgs : EventArgs
    {
        public ShopItem Item { set; private get; }
    }

    public static class PlayerProfileWorldExt
    {
        /// <summary>
        /// Each entry is compared against the fifth '_'-separated part of a gear UID.
        /// </summary>
        private static string[] ChinaDatacentersAndSilos = new[] { "63b7e9c7e54ebbac",
                            "1e590620ad81ffe8",
                            "4660a08819de8b44",
                            "108cce63e84d2f68",
                            "dee1b07db2763bb9",
                            "33c0f5ff479a68c6",
                            "6ab310dd30bcf99e"                    
	    };

    }
    public class AchievementArgs : EventArgs
    {
        public AchievementData Achi { set; get; }
        public AchievementType Type { set; get; }
        /// <summary>
        /// How many achievements the notice completes: one, unless its raiser says more.
        /// </summary>
        public int Count { set; get; } = 1;
    }

    public class ShowRewardsEventArgs : EventArgs
    {
        public LevelRewardData Data { set; private get; }
    }
}
