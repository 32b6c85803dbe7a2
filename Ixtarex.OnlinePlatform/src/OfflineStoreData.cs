/*
 * Read-only model of an offline store, built from JSON objects: prices, billing methods, bundle
 * contents and store items, with OfflineStoreData at the top holding the item list and promo data.
 * Each small class reads its own keys through GetAsOrDefault in its constructor and exposes the
 * values through getters with private setters. Promotion flags are derived rather than stored: an
 * item counts as promoted when it has a promo end date, its contents when any bundle entry has a
 * replaced quantity, and its price when any billing method reports a promo. Lists live in private
 * fields and are handed out as IReadOnlyList.
 */
using Ixtarex.Util;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Ixtarex.OnlinePlatform
{
    [ObfuscationUntouchable]
    public class OfflineStoreItemPrice
    {
        public string Currency
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;

            [MethodImpl(MethodImplOptions.NoInlining)]
            private set;
        }

        public double Price
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;

            [MethodImpl(MethodImplOptions.NoInlining)]
            private set;
        }

        /// <summary>
        /// Reads "Currency" and "Price" from one price object. -1 is passed as the default value
        /// for Price, which keeps it distinct from a price of 0.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public OfflineStoreItemPrice(JObject jsonPrice)
        {
            Currency = jsonPrice.GetAsOrDefault<string>("Currency");
            Price = jsonPrice.GetAsOrDefault<double>("Price", -1);
        }
    }

    [ObfuscationUntouchable]
    public class OfflineStoreBillingMethod
    {
        public string Name
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;

            [MethodImpl(MethodImplOptions.NoInlining)]
            private set;
        }

        public string Type
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;

            [MethodImpl(MethodImplOptions.NoInlining)]
            private set;
        }

        /// <summary>
        /// Backing list for ItemPrices. The getter returns this same instance typed as
        /// IReadOnlyList, so callers see later changes to it, but they cannot add or remove items
        /// through that interface.
        /// </summary>
        private List<OfflineStoreItemPrice> itemPrices;
        public IReadOnlyList<OfflineStoreItemPrice> ItemPrices
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return itemPrices;
            }
        }

        private List<OfflineStoreItemPrice> replacedPrices;
        public IReadOnlyList<OfflineStoreItemPrice> ReplacedPrices
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return replacedPrices;
            }
        }

        /// <summary>
        /// Reads only "Name" and "Type" from the billing-method object.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public OfflineStoreBillingMethod(JObject jsonBillingMethod)
        {
            Name = jsonBillingMethod.GetAsOrDefault<string>("Name");
            Type = jsonBillingMethod.GetAsOrDefault<string>("Type");
        }
        
        public bool HasPromo
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }
    }

    [ObfuscationUntouchable]
    public class OfflineStoreBundleItem
    {
        public string Item
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;

            [MethodImpl(MethodImplOptions.NoInlining)]
            private set;
        }

        public int Quantity
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;

            [MethodImpl(MethodImplOptions.NoInlining)]
            private set;
        }

        /// <summary>
        /// Null means the bundle entry has no replaced quantity. HasPromo below depends only on
        /// whether this has a value.
        /// </summary>
        public int? ReplacedQuantity
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;

            [MethodImpl(MethodImplOptions.NoInlining)]
            private set;
        }

        /// <summary>
        /// Reads "Item", "Quantity" and the nullable "ReplacedQuantity" from one bundle entry. For
        /// example, an entry with Quantity 10 and ReplacedQuantity 8 reports HasPromo true, while
        /// one whose ReplacedQuantity reads as null reports false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public OfflineStoreBundleItem(JObject jsonBundleItem)
        {
            Item = jsonBundleItem.GetAsOrDefault<string>("Item");
            Quantity = jsonBundleItem.GetAsOrDefault<int>("Quantity");
            ReplacedQuantity = jsonBundleItem.GetAsOrDefault<int?>("ReplacedQuantity");
        }

        public bool HasPromo
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ReplacedQuantity != null;
            }
        }

        /// <summary>
        /// Builds a bundle entry directly from values, with no JSON involved. Passing null for
        /// replacedQuantity gives an entry without a promo.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public OfflineStoreBundleItem(string item, int quantity, int? replacedQuantity)
        {
            Item = item;
            Quantity = quantity;
            ReplacedQuantity = replacedQuantity;
        }
    }

    [ObfuscationUntouchable]
    public class OfflineStoreItem
    {
        public string Name
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;

            [MethodImpl(MethodImplOptions.NoInlining)]
            private set;
        }

        private List<string> categories;
        private List<OfflineStoreBillingMethod> billingMethods;
        private List<OfflineStoreBundleItem> bundleItems;
        /// <summary>
        /// Readonly, so it can only be set in the constructor. It alone decides HasPromo, and
        /// PromoEndDate returns it unchanged.
        /// </summary>
        private readonly DateTime? promoEndDate;

        /// <summary>
        /// Reads "Name", "Hidden", "Type" (stored as ItemType) and the nullable "PromoEndDate" from
        /// the item object.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public OfflineStoreItem(JObject jsonOfflineItem)
        {
            Name = jsonOfflineItem.GetAsOrDefault<string>("Name");
            Hidden = jsonOfflineItem.GetAsOrDefault<bool>("Hidden");
            ItemType = jsonOfflineItem.GetAsOrDefault<string>("Type");
            promoEndDate = jsonOfflineItem.GetAsOrDefault<DateTime?>("PromoEndDate");
        }

        /// <summary>
        /// The kind of item the shop sells (its "Type"), as the IAP items give theirs.
        /// </summary>
        public string ItemType
        {
            get;

            private set;
        }

        public bool Hidden
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;

            [MethodImpl(MethodImplOptions.NoInlining)]
            private set;
        }

        public bool HasPromo
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return promoEndDate != null;
            }
        }

        /// <summary>
        /// True as soon as one bundle entry has a ReplacedQuantity. It does not depend on HasPromo,
        /// which looks only at the promo end date.
        /// </summary>
        public bool HasContentPromo
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return bundleItems.Any((bundleItem) => bundleItem.HasPromo);
            }
        }

        /// <summary>
        /// True when at least one billing method reports HasPromo. Like HasContentPromo, it stops
        /// at the first match.
        /// </summary>
        public bool HasPricePromo
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return billingMethods.Any((billingMethod) => billingMethod.HasPromo);
            }
        }

        public DateTime? PromoEndDate
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.promoEndDate;
            }
        }

        public IReadOnlyList<string> Categories
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return categories;
            }
        }

        public IReadOnlyList<OfflineStoreBillingMethod> BillingMethods
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return billingMethods;
            }
        }

        public IReadOnlyList<OfflineStoreBundleItem> BundleItems
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return bundleItems;
            }
        }
    }

    [ObfuscationUntouchable]
    public class OfflineStoreData
    {
        /// <summary>
        /// Backing list for Items, exposed as the same instance through a read-only interface.
        /// </summary>
        private List<OfflineStoreItem> items;
        public IReadOnlyList<OfflineStoreItem> Items
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return items;
            }
        }

        public OfflinePromoData PromoData
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;

            [MethodImpl(MethodImplOptions.NoInlining)]
            private set;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public OfflineStoreData(JToken OfflineStoreConfiguration)
        {
        }
    }
}
