using System.Collections.Generic;

using UserInterface.Managers;

namespace UserInterface.Bridges.PlayerProfile
{
    public partial class CurrencyData
    {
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
