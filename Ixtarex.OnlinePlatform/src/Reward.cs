using Ixtarex.Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Runtime.CompilerServices;

namespace Ixtarex.OnlinePlatform
{
    /// <summary>
    /// One reward item and its quantity.
    /// </summary>
    public struct Reward
    {
        string item;
        int quantity;

        public string Item { [MethodImpl(MethodImplOptions.NoInlining)] get { return item; } [MethodImpl(MethodImplOptions.NoInlining)] set { item = value; } }
        public int Quantity { [MethodImpl(MethodImplOptions.NoInlining)] get { return quantity; } [MethodImpl(MethodImplOptions.NoInlining)] set { quantity = value; } }

        /// <summary>
        /// A reward from its JSON, read with the same keys Json.NET fills: "Item", "Quantity".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Reward(JToken json)
        {
            item = json.GetAsOrDefault<string>("Item");
            quantity = json.GetAsOrDefault<int>("Quantity");
        }
    }
}
