/*
 * Holds the shop's state for the user interface. It keeps string-keyed tables of shop items,
 * cascaded item groups, tab currencies and promo flags. It also holds starter-pack items, the
 * pending purchase and a success callback. A static lookup returns the ShopBridge that the UI root
 * manager registered under this type, or null when there is no root or no entry. Purchase and
 * black-market calls report their outcomes through the callback delegates passed in by callers.
 */
using System;
using System.Collections.Generic;
using Game;
using Ixtarex.OnlinePlatform;
using UserInterface;
using UserInterface.Bridges;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Bridges.Shop.VO;
using UserInterface.Controls.GenericAlert;
using UserInterface.Bridges.LiveOps;
using UserInterface.Bridges.Tracking;

namespace UserInterface.Bridges.Shop
{
    public class ShopBridge : Bridge
    {
        /// <summary>
        /// The bridge the UI root registered for this type.
        /// </summary>
        public static ShopBridge Instance { get { return UserInterface.Managers.RootManager.Instance?.BridgesByType.GetValueOrDefault(typeof(ShopBridge)) as ShopBridge; } }

        /// <summary>
        /// The tab identifiers are static fields, not constants, so they are read at run time, and
        /// any reassignment is seen by every reader.
        /// </summary>
        public static string TAB_INDEX_REFILL = "TabIndexRefill";
        public static string TAB_INDEX_PVP = "TabIndexPvP";
        public static string TAB_INDEX_SNK = "TabIndexSnK";
        public static string TAB_INDEX_SPECIAL = "TabIndexSpecial";
        public static string TAB_INDEX_GUILD = "TabIndexGuild";
        public static string TAB_INDEX_SUBSCRIPTIONS = "TabIndexSubscriptions";

        /// <summary>
        /// Items are grouped under a string key. The private setter lets only this class replace
        /// the dictionary, but callers get the same instance by reference and can change its
        /// contents.
        /// </summary>
        public Dictionary<string, List<ShopItemVO>> ShopItems
        {
            get;
            private set;
        }

        /// <summary>
        /// Each key maps to a list of lists, so a category holds several ordered groups of items
        /// rather than one flat list.
        /// </summary>
        public Dictionary<string, List<List<ShopItemVO>>> ShopCascadeItems
        {
            get;
            private set;
        }

        /// <summary>
        /// Each key maps to the list of currency identifiers for that key.
        /// </summary>
        public Dictionary<string, List<string>> TabCurrencies
        {
            get;
            private set;
        }

        /// <summary>
        /// This is a per-key promo flag. HasAnyPromoProduct below is a separate public field, so
        /// any code can set it directly.
        /// </summary>
        public Dictionary<string, bool> HasAnyPromoProductByCategory
        {
            get;
            private set;
        }

        public List<ShopItemVO> StarterPackItems
        {
            get;
            private set;
        }

        private bool _hasMultiOffer;

        /// <summary>
        /// This is a public field starting at false, so any caller can set it without going through
        /// this class.
        /// </summary>
        public bool StarterPackPurchased = false;

        public bool HasAnyPromoProduct = false;

        /// <summary>
        /// Only this class can assign the pending item. Callers can only read it.
        /// </summary>
        public ShopItemVO PendingPurchaseVO
        {
            get;
            private set;
        }

        private GameDatabase _gameDB;

        /// <summary>
        /// Initialised to an empty list so the field is not null when the bridge is created.
        /// </summary>
        private List<RewardVO> _purchasedRewards = new List<RewardVO>();
        private GearDataComponent _gearComp;

        /// <summary>
        /// This is a plain delegate field, not an event. It stays null until a caller assigns it,
        /// and outside code can replace or invoke it.
        /// </summary>
        public Action PurchaseSuccessfull;

        private void AddCategoryTab(string category)
        {
        }

        private void AddTabCurrency(string category, string currency)
        {
        }

        public void Refresh()
        {
        }

        private void OnItemPurchased(BuyItemUserInterfaceRequestResponse obj)
        {
        }

        void ItemPurchasedConfirmationHandler(object sender, PopUpAnswer args)
        {
        }

        void OnPurchaseSuccess(object sender, PopUpAnswer args)
        {
        }

        public void ShowNotEnoughCurrencyPopUp(string currencyId, int cost)
        {
        }

        public void PurchaseItem(string id, Action<BuyItemUserInterfaceRequestResponse> callback = null)
        {
        }

        public void OpenBlackMarket(bool forceRefresh, Action<OpenBlackMarketResult> callback)
        {
        }

        public void BuyBlackMarketItem(int itemIndex, Action<UserInterfaceRequestResponse> callback)
        {
        }

        public void BuyBlackMarketSlot(Action<UserInterfaceRequestResponse> callback)
        {
        }

        public void RefreshBlackMarketSlots()
        {
        }

        public void GetCategoryCurrencies(int categoryIndex, out List<string> currencies, out List<string> energies)
        {
            // Out parameters must be assigned before the method returns, so each call hands back
            // two new empty lists that the caller owns.
            currencies = new List<string>();
            energies = new List<string>();
        }
    }
}
