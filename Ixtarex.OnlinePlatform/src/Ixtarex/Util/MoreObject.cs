using System;
using System.Collections.Generic;
using System.Globalization;

namespace Ixtarex.Util {
    /// <summary>
    /// Contains conversion and collection extension methods.
    /// </summary>
    public static class MoreObject
    {
        /// <summary>
        /// Converts the value to T in the invariant culture; a value that cannot be converted gives
        /// default(T).
        /// </summary>
        public static T ConvertTo<T>(this object value)
        {
            if (value is T)
            {
                return (T)value;
            }
            try
            {
                return (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
            }
            catch (Exception e) when (e is InvalidCastException || e is FormatException || e is OverflowException)
            {
                return default(T);
            }
        }

        /// <summary>
        /// Adds every pair of other, replacing the value of a key already present.
        /// </summary>
        public static void AddRange<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, IEnumerable<KeyValuePair<TKey, TValue>> other)
        {
            foreach (var pair in other)
            {
                dictionary[pair.Key] = pair.Value;
            }
        }
    }
}
