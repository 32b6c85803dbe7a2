/*
 * Carries display data for one entry in a shop bundle: view type, id, localisation keys, a plain
 * and a downloaded icon, amount, currency symbol, lock state and an optional bonus. It can also
 * hold one extra variable object or a list of them. One constructor takes only a view type. The
 * other takes a shop item together with the game database and inventory bridge.
 */
using System;
using System.Collections.Generic;
using Game;
using UserInterface.Bridges.PlayerProfile;

namespace UserInterface.Bridges.Shop.VO
{
    public class ShopBundleItemVO : VariableObject
    {
        public ShopItemViewTypes Type
        {
            get;
            set;
        }

        public string Id
        {
            get;
            set;
        }

        public string LocID
        {
            get;
            set;
        }

        public string AmountLocID
        {
            get;
            set;
        }

        public string Icon
        {
            get;
            set;
        }

        public string DownloadedIcon
        {
            get;
            set;
        }

        public int Amount
        {
            get;
            set;
        }

        /// <summary>
        /// The currency symbol shown beside the amount; empty once the entry is handled as gear.
        /// </summary>
        public string CurrencySymbol
        {
            get;
            set;
        }

        public bool IsLocked
        {
            get;
            set;
        }

        public VariableObject AdditionalVO
        {
            get;
            set;
        }

        /// <summary>
        /// This list sits beside the single AdditionalVO. Because it has no initialiser, it may be
        /// null until assigned.
        /// </summary>
        public List<VariableObject> AdditionalVOs
        {
            get;
            set;
        }

        /// <summary>
        /// The value is nullable, so an absent bonus stays distinct from a bonus of zero.
        /// </summary>
        public int? BonusAmount
        {
            get;
            set;
        }

        /// <summary>
        /// When no argument is given, the view type defaults to ShopItemViewTypes.None.
        /// </summary>
        public ShopBundleItemVO(ShopItemViewTypes type = ShopItemViewTypes.None)
        {
        }

        public ShopBundleItemVO(ShopItem shopItem, GameDatabase gameDB, InventoryBridge inventoryBridge)
        {
        }
    }
}
