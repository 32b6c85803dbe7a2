using System.Collections.Generic;

using UserInterface.Managers;

namespace UserInterface.Bridges.PlayerProfile
{
    public partial class CurrencyData
    {
        /// <summary>
        /// The wallet ids of the currencies the profile bridge names: premium (the hard currency),
        /// coins (the soft one) and champion points.
        /// </summary>
        public const string PREMIUM_CURRENCY_ID = Game.Currencies.Hard;
        public const string COINS_CURRENCY_ID = Game.Currencies.Soft;
        public const string CPOINTS_CURRENCY_ID = "championPoints";
        /// <summary>
        /// The wallet ids of the points, the human and the meow coin currencies (the ones the
        /// bridge gives fixed icons or shop packs).
        /// </summary>
        public const string POINTS_CURRENCY_ID = "points";
        public const string HUMAN_CURRENCY_ID = "human";
        public const string MEOW_COIN_CURRENCY_ID = "meowCoin";

        #region CurrencyPath

        /// <summary>
        /// These static dictionaries are shared by every caller. Each Fetch method in
        /// PlayerProfileBridge replaces a whole dictionary instead of merging into it, so a reader
        /// holding an old reference keeps the old data.
        /// </summary>
        public static Dictionary<string, string> CurrencyPaths;

        #endregion CurrencyPath

        #region CurrencyLocId

        public static Dictionary<string, string> CurrencyLocIds;

        #endregion CurrencyLocId

        #region CurrencyLocIcon

        public static Dictionary<string, string> CurrencyLocIcons;

        #endregion CurrencyLocIcon

        #region CurrencyNECPackId

        public static Dictionary<string, string> CurrencyNECPackIds;

        #endregion CurrencyNECPackId

        #region ShopCurrencyPath

        public static Dictionary<string, string> ShopCurrencyPaths;

        #endregion ShopCurrencyPath

        #region EventCurrencyRedirect

        public static Dictionary<string, string> EventCurrencyRedirection;

        #endregion EventCurrencyRedirect

        #region EventCurrencyNECRedirect

        public static Dictionary<string, string> EventCurrencyNECRedirection;

        #endregion EventCurrencyNECRedirect
    }
}
