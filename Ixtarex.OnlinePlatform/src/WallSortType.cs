using Newtonsoft.Json;

namespace Ixtarex.OnlinePlatform
{
    /// <summary>
    ///     The possible sort types
    /// </summary>
    public class WallSortType
    {
        /// Sorted chronologically
        public static WallSortType Chronological = new WallSortType("chronological");

        ///The list is sorted by number of interactions
        public static WallSortType Popularity = new WallSortType("popularity");

        /// The type, directly as accepted by the server
        [JsonProperty(PropertyName = "sort_type")]
        public string Type { get; private set; }

        /// <summary>
        /// This constructor lets Json.NET deserialize. Equality stays by reference, so compare Type
        /// rather than comparing with Chronological or Popularity.
        /// </summary>
        private WallSortType()
        {
        }

        private WallSortType(string type)
        {
            Type = type;
        }

        /// <summary>
        /// The order's name, as a wall request sends it.
        /// </summary>
        public override string ToString()
        {
            return Type;
        }
    }
}
