using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Ixtarex.OnlinePlatform
{
    /// <summary>
    /// The store as the CRM's store platforms describe it: its products by id and its categories
    /// (packs) by key.
    /// </summary>
    public partial class IapStoreData
    {
        public IapStoreData()
        {
            this.mItems = new List<IapStoreItem>();
        }

        public Dictionary<string, IapStoreProduct> Products { get; set; }

        public Dictionary<string, IapStorePack> Categories { get; set; }
    }

    /// <summary>
    /// One product of a store platform, with its price, its rank in the store UI and its purchase
    /// limits.
    /// </summary>
    public class IapStoreProduct
    {
        public string ProductId { get; set; }
        public string Price { get; set; }
        public bool IsActive { get; set; }
        public string Event { get; set; }
        public int? UIRank { get; set; }
        public string Currency { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string LocalizedPrice { get; set; }
        public bool ShowAd { get; set; }
        public int? LimitationDay { get; set; }
        public int? LimitationWeek { get; set; }
        public int? LimitationMonth { get; set; }
        public bool LimitationOnce { get; set; }
        public string Ecommerce { get; set; }
    }

    /// <summary>
    /// How a product is shown in one category (from "product_config_keys").
    /// </summary>
    public class IapStoreProductConfigKey
    {
        [JsonExtensionData]
        public IDictionary<string, JToken> Values { get; set; }
    }

    /// <summary>
    /// A store category: its products in the order they were added, the sub-categories it lists,
    /// and how each product is shown in it.
    /// </summary>
    public class IapStorePack
    {
        private readonly List<IapStoreProduct> products = new List<IapStoreProduct>();
        private readonly List<string> subCategories = new List<string>();
        private readonly Dictionary<string, IapStoreProductConfigKey> productConfigKeys = new Dictionary<string, IapStoreProductConfigKey>();

        public IReadOnlyList<IapStoreProduct> Products
        {
            get { return products; }
        }

        public IReadOnlyList<string> SubCategories
        {
            get { return subCategories; }
        }

        public IReadOnlyDictionary<string, IapStoreProductConfigKey> ProductConfigKeys
        {
            get { return productConfigKeys; }
        }

        public void AddProduct(IapStoreProduct product)
        {
            products.Add(product);
        }

        /// <summary>
        /// Adds the items not yet listed; null adds nothing.
        /// </summary>
        public void TryAddSubCategory(IEnumerable<string> items)
        {
            if (items == null)
            {
                return;
            }
            subCategories.AddRange(items.Where(x => !subCategories.Contains(x)).Distinct().ToList());
        }

        /// <summary>
        /// Adds or replaces the configuration of each product key; null adds nothing.
        /// </summary>
        public void AddProductConfigKeys(IDictionary<string, IapStoreProductConfigKey> keys)
        {
            if (keys == null)
            {
                return;
            }
            foreach (var key in keys)
            {
                productConfigKeys[key.Key] = key.Value;
            }
        }
    }
}
