/*
 * Writes an object by first turning it into a JObject, then appending the name/value pairs that
 * its ICustomProperties implementation fills into a list. A thread-static flag stops the converter
 * from re-entering itself while that JObject is built.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Ixtarex.OnlinePlatform
{
    public partial class ICustomPropertiesConverter : JsonConverter
    {
        /// <summary>
        /// Per thread, so a write running on one thread does not switch the converter off for the
        /// others.
        /// </summary>
        [ThreadStatic]
        private static bool disabled = false;

        public override bool CanWrite
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // The try/finally sets and clears the flag around the return, so the getter
                // returns the flag's negation and leaves it unchanged.
                if (!disabled)
                {
                    try
                    {
                        disabled = true;
                        return true;
                    }
                    finally
                    {
                        disabled = false;
                    }
                }

                return false;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // While this is set, CanWrite reports false on this thread. A serializer that meets
            // this converter during JObject.FromObject then writes the value plainly instead of
            // calling back in.
            Disabled = true;
            try
            {

                JObject jObject = JObject.FromObject(value);

                if (value is ICustomProperties customObject)
                {
                    Action<LinkedList<JProperty>> fillProperties = customObject.CustomProperties;
                    LinkedList<JProperty> properties = new LinkedList<JProperty>();

                    fillProperties(properties);
                    for (var node = properties.First; node != null; node = node.Next)
                    {
                        // JObject.Add throws ArgumentException if a custom name already exists on
                        // the object.
                        jObject.Add(node.Value.Name, node.Value.Value);
                    }
                }

                jObject.WriteTo(writer);
            }
            finally
            {
                Disabled = false;
            }
        }

        private bool Disabled
        {
            set { disabled = value; }
        }
    }
}
