using System;
using System.Collections;
using System.Globalization;
using Newtonsoft.Json;

namespace Ixtarex.OnlinePlatform
{
    public partial class RequestValue
    {
        /// <summary>
        /// A string stands for itself.
        /// </summary>
        public static implicit operator RequestValue(string value)
        {
            return new RequestValue(value);
        }

        /// <summary>
        /// The form a value travels in: null stays null, strings as they are, booleans as
        /// "true"/"false", numbers and dates in the invariant culture, enums by name, and
        /// collections, dictionaries and other objects as JSON.
        /// </summary>
        public static string GetValueAsString(object value)
        {
            if (value == null)
            {
                return null;
            }
            if (value is string)
            {
                return (string)value;
            }
            if (value is bool)
            {
                return (bool)value ? "true" : "false";
            }
            if (value is Enum)
            {
                return value.ToString();
            }
            if (value is IFormattable)
            {
                return ((IFormattable)value).ToString(null, CultureInfo.InvariantCulture);
            }
            if (value is Credential)
            {
                return value.ToString();
            }
            return JsonConvert.SerializeObject(value);
        }
    }
}
