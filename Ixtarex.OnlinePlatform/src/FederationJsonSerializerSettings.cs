/*
 * Serializer settings that force camel-case names, even over names set by attributes, and add the
 * converter that appends custom properties.
 */
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace Ixtarex.OnlinePlatform
{
    public class FederationJsonSerializerSettings : JsonSerializerSettings
    {
        public FederationJsonSerializerSettings()
        {
            ContractResolver = new CamelCasePropertyNamesContractResolver()
            { NamingStrategy = { OverrideSpecifiedNames = true } };

            Converters.Add(new ICustomPropertiesConverter());
        }
    }
}
