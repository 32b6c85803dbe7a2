using Newtonsoft.Json;
using System.Runtime.CompilerServices;

namespace Ixtarex.OnlinePlatform
{
    /// <summary>
    /// One reward item and its quantity. Both properties are write-only.
    /// </summary>
    public struct Reward
    {
        string item;
        int quantity;

        public string Item { [MethodImpl(MethodImplOptions.NoInlining)] set { item = value; } }
        public int Quantity { [MethodImpl(MethodImplOptions.NoInlining)] set { quantity = value; } }
    }
}
