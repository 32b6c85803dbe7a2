using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Ixtarex.OnlinePlatform
{
    /// <summary>
    /// Reading the services' JSON as objects.
    /// </summary>
    public static class JsonExtensions
    {
        /// <summary>
        /// The token as a T with the given settings: through T's JToken constructor when it has
        /// one (SocialEvent), whose public members Json.NET then fills from the token as well;
        /// else by Json.NET.
        /// </summary>
        public static T ToSimpleObject<T>(this JToken token, JsonSerializerSettings settings)
        {
            var fromToken = typeof(T).GetConstructor(new[] { typeof(JToken) });
            if (fromToken != null)
            {
                var value = (T)fromToken.Invoke(new object[] { token });
                using (var reader = token.CreateReader())
                    JsonSerializer.Create(settings).Populate(reader, value);
                return value;
            }
            return token.ToObject<T>(JsonSerializer.Create(settings));
        }
    }
}
