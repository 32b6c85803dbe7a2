/*
 * Holds the key/value parameters attached to a FedRequestMessage.
 * RequestParametersSerializationFormat is a fixed set of named formats registered in a static list
 * during type initialization. RequestValue pairs a raw value with the string sent for it and a
 * prefix. RequestParameters is a dictionary of these values, with helpers for lists, dictionaries,
 * other parameter sets and validated custom fields, and it turns its entries into a
 * form-urlencoded body. Custom field strings come from an ICustomPropertiesValueConverter: the
 * default one uses RequestValue's plain string form, and the JSON one serializes the value behind
 * a marker prefix.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Runtime.CompilerServices;
using Ixtarex.Util;
using System.Text;

namespace Ixtarex.OnlinePlatform
{
    /// <summary>
    /// The constructors are private, and the static constructor creates exactly four registered
    /// instances.
    /// </summary>
    public class RequestParametersSerializationFormat
    {
        public static RequestParametersSerializationFormat FormUrlEncoded;

        public static RequestParametersSerializationFormat FormUrlEncodedCustom;

        public static RequestParametersSerializationFormat FormUrlUnencoded;

        public static RequestParametersSerializationFormat Json;

        /// <summary>
        /// Registry filled by the string constructor; index 0 holds null so the first real format
        /// gets Id 1.
        /// </summary>
        private static List<RequestParametersSerializationFormat> formats;

        private int id;

        private string format;

        public static List<RequestParametersSerializationFormat> Formats
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return formats;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                formats = value;
            }
        }

        public int Id
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.id;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                this.id = value;
            }
        }

        public string Format
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.format;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                this.format = value;
            }
        }

        /// <summary>
        /// Produces an instance with Id 0 and a null Format that is never added to the registry.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private RequestParametersSerializationFormat()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private RequestParametersSerializationFormat(string format)
        {
            // Id is the list count before the add, so with the null seed FormUrlEncoded gets 1,
            // FormUrlEncodedCustom 2, FormUrlUnencoded 3 and Json 4, and Formats[Id] returns the
            // format itself.
            this.Id = formats.Count;
            this.Format = format;
            formats.Add(this);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static RequestParametersSerializationFormat()
        {
            // The null seed must exist before any format is created, because each constructor
            // reads formats.Count and appends to the list.
            RequestParametersSerializationFormat.formats = new List<RequestParametersSerializationFormat> { null };
            RequestParametersSerializationFormat.FormUrlEncoded = new RequestParametersSerializationFormat("form_urlencoded");
            RequestParametersSerializationFormat.FormUrlEncodedCustom = new RequestParametersSerializationFormat("form_urlencoded_custom");
            RequestParametersSerializationFormat.FormUrlUnencoded = new RequestParametersSerializationFormat("form_unencoded");
            RequestParametersSerializationFormat.Json = new RequestParametersSerializationFormat("json");
            // Replaces the registry with a copy holding the same five entries: null plus the four
            // formats.
            RequestParametersSerializationFormat.Formats = new List<RequestParametersSerializationFormat>(RequestParametersSerializationFormat.formats);
        }
    }

    /// <summary>
    /// Holds a parameter in a RequestParameters dictionary.
    /// Parameters are automatically encoded when FedRequestMessage.Content is set
    /// </summary>
    public partial class RequestValue
    {
        private object value;

        private string stringValue;

        private string prefix;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public RequestValue(object value)
        {
            this.Value = value;
            // The string sent for this value is fixed here from GetValueAsString and never
            // recomputed, since Value has no public setter.
            this.StringValue = GetValueAsString(value);
            this.Prefix = string.Empty;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public RequestValue(object value, string stringValue, string prefix = null)
        {
            this.Value = value;
            this.StringValue = stringValue;
            // The caller's string is kept as given, even when null, while a null prefix becomes
            // empty.
            this.Prefix = prefix ?? string.Empty;
        }

        public object Value
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.value;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                this.value = value;
            }
        }

        public string StringValue
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.stringValue;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                this.stringValue = value;
            }
        }

        public string Prefix
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.prefix;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                this.prefix = value;
            }
        }
    }

    /// <summary>
    /// Stores the list of parameters that can be attached to a FedRequestMessage
    /// </summary>
    public class RequestParameters : Dictionary<string, RequestValue>
    {
        /// <summary>
        /// Defaults to FormUrlEncoded and can only be written, through FormatType.
        /// </summary>
        private RequestParametersSerializationFormat formatType = RequestParametersSerializationFormat.FormUrlEncoded;

        public RequestParametersSerializationFormat FormatType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.formatType = value;
            }
        }

        public HttpContent Content
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Every read builds a new FormUrlEncodedContent from each key and its StringValue,
                // reflecting the current entries; Value and Prefix are not part of it. For
                // example, {"a": "x y"} gives "a=x+y".
                return new FormUrlEncodedContent(this.Select(x => new KeyValuePair<string, string>(x.Key, x.Value.StringValue)));
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void TryAdd<T>(string key, IEnumerable<T> list)
        {
            // A null list adds nothing and leaves any existing entry under the key untouched.
            if (list == null)
            {
                return;
            }
            
            // Each element becomes an indexed key: key "tags" with {"a","b"} gives
            // {"tags[0]":"a","tags[1]":"b"}. That dictionary is then stored as one value under
            // "tags" through the dictionary overload, and a null element makes ToString throw.
            this.TryAdd(key, list.Select((x, index) => new { x, index }).ToDictionary(p => key + "[" + p.index + "]", p => p.x.ToString()));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void TryAdd<T>(string key, Dictionary<string, T> dict)
        {
            if (dict == null)
            {
                return;
            }

            // Indexer assignment, so despite the name an existing key is replaced. The whole
            // dictionary becomes one value whose string comes from GetValueAsString.
            this[key] = new RequestValue(dict);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddRequestParameters(RequestParameters other)
        {
            // A null set is ignored; otherwise every entry of the other set is merged into this
            // one.
            if (other == null)
            {
                return;
            }

            this.AddRange(other);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddCustomFields<T>(IEnumerable<KeyValuePair<string, T>> customParams, bool enforceUnderscorePrefix = true, ICustomPropertiesValueConverter converter = null)
        {
            // The default converter is created even when customParams is null, before the null
            // check returns.
            converter = converter ?? new DefaultCustomPropertiesValueConverter();
            if (customParams == null)
            {
                return;
            }

            foreach (var param in customParams)
            {
                // Only keys that pass ValidateCustomPropertyKey, with enforceUnderscorePrefix
                // passed through, are stored. A stored entry overwrites any existing key and keeps
                // the raw value beside its converted string.
                if (StringValidation.ValidateCustomPropertyKey(param.Key, enforceUnderscorePrefix))
                {
                    this[param.Key] = new RequestValue(param.Value, converter.Convert(param.Value));
                }
                else
                {
                    // A key that fails validation is skipped, so any earlier value under that
                    // key is kept.
                    continue;
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public RequestParameters()
        {
        }
    }

    public class DefaultCustomPropertiesValueConverter : ICustomPropertiesValueConverter
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DefaultCustomPropertiesValueConverter()
        {
        }

        /// <summary>
        /// The value's plain string form (see RequestValue).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string Convert(object value)
        {
            return RequestValue.GetValueAsString(value);
        }
    }

    public class JsonInterpretedConverter : ICustomPropertiesValueConverter
    {
        public const string Prefix = "_json_:";
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public JsonInterpretedConverter()
        {
        }

        /// <summary>
        /// The value as JSON behind the prefix, so the server reads it back as JSON:
        /// {"a":1} gives "_json_:{\"a\":1}".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string Convert(object value)
        {
            // Uses Newtonsoft's default settings, so a null value gives "_json_:null" and the
            // string "a" gives "_json_:\"a\"".
            return Prefix + Newtonsoft.Json.JsonConvert.SerializeObject(value);
        }
    }
}
