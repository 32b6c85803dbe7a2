using Newtonsoft.Json;

namespace Ixtarex.OnlinePlatform
{
    /// <summary>
    ///     The possible activity types
    /// </summary>
    public class WallActivityType
    {
        /// A tweet on the object
        public static WallActivityType UserPost = new WallActivityType("user_post");

        /// An action from the app/game
        public static WallActivityType GamePost = new WallActivityType("app_post");

        /// <summary>
        /// No type of its own: a post sent with it carries an empty type.
        /// </summary>
        public static WallActivityType Default = new WallActivityType("default");

        /// The type, directly as given by the server
        [JsonProperty(PropertyName = "activity_type")]
        public string Type { get; private set; }

        /// <summary>
        /// Json.NET creates instances here while deserializing, then sets Type through its private
        /// setter because of [JsonProperty].
        /// </summary>
        private WallActivityType()
        {
        }

        private WallActivityType(string type)
        {
            Type = type;
        }

        /// <summary>
        /// The type's name, as a post sends it.
        /// </summary>
        public override string ToString()
        {
            return Type;
        }
    }
}
