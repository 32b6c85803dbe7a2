/*
 * Reads JSON into types that expose custom properties. CanConvert accepts any type implementing
 * ICustomProperties. ReadJson loads the token as a JObject, fills the object's declared members
 * through the serializer, then copies each top-level key starting with an underscore into
 * CustomProperties as text.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Ixtarex.OnlinePlatform
{
    public partial class ICustomPropertiesConverter
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override bool CanConvert(Type objectType)
        {
            return typeof(ICustomProperties).IsAssignableFrom(objectType);
        }

        /// <summary>
        /// Fills the object's own members from the JSON; the keys starting with '_' (the custom
        /// ones WriteJson appends) go to its CustomProperties.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
            {
                return null;
            }
            var jObject = JObject.Load(reader);
            // An existing instance is filled in place; otherwise one is created, even through a
            // nonpublic constructor.
            var target = existingValue ?? Activator.CreateInstance(objectType, true);
            serializer.Populate(jObject.CreateReader(), target);
            var customProperties = ((ICustomProperties)target).CustomProperties;
            if (customProperties != null)
            {
                foreach (var property in jObject.Properties())
                {
                    // Null values are skipped, so {"_x": null} adds nothing while {"_x": 5} adds
                    // "5".
                    if (property.Name.StartsWith("_", StringComparison.Ordinal) && property.Value.Type != JTokenType.Null)
                    {
                        customProperties.Add(property.Name, property.Value.ToString());
                    }
                }
            }
            return target;
        }
    }
}
