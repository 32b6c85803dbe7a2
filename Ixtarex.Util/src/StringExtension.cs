/*
 * Keeps several string values per key in the order they were added, and splits strings without
 * failing on null. The indexer taking only a key gives the key's first value, while the
 * two-argument one picks a value by position. Keys compare case-sensitively.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Ixtarex.Util
{
    public class NameValueCollection
    {
        /// <summary>
        /// A missing key has no entry, and a present key always has at least one value, because Add
        /// creates the list with the first value in it.
        /// </summary>
        Dictionary<string, List<string>> Parameters = new Dictionary<string, List<string>>();

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Add(string key, string val)
        {
            if (Parameters.ContainsKey(key))
            {
                Parameters[key].Add(val);
            }
            else
            {
                var collection = new List<String>();

                collection.Add(val);

                Parameters.Add(key, collection);
            }
        }

        /// <summary>
        /// Adds each pair under its key, as Add does, and gives back this collection.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public NameValueCollection Concat(IEnumerable<KeyValuePair<string, string>> pairs)
        {
            foreach (var pair in pairs)
            {
                Add(pair.Key, pair.Value);
            }

            return this;
        }

        public string this[string key]
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this[key, 0];
            }
        }

        public string this[string key, int index]
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (Parameters.ContainsKey(key))
                {
                    // An index past the key's values throws ArgumentOutOfRangeException; a missing
                    // key gives null for any index.
                    return Parameters[key][index];
                }

                return null;
            }
        }
    }

    public static class StringExtension
    {
        /// <summary>
        /// The parts of the string between the separators; none for a null or empty string.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string[] TrySplit(this string value, string separator)
        {
            // Empty parts are kept: "a,,b" split on "," gives "a", "" and "b".
            return string.IsNullOrEmpty(value) ? new string[0] : value.Split(new[] { separator }, StringSplitOptions.None);
        }
    }
}
