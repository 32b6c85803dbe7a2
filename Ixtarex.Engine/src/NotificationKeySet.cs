/*
 * Maps a requested key to the master key of a registered entry that matches it, either by exact
 * string equality or by a regular expression, and caches each hit. Add replaces the entry for its
 * master key and empties the whole cache. Remove drops only the cached answers that named the
 * removed master key. DictionaryQueryCache keeps a forward map from query to result and a reverse
 * map from result to its queries, so answers can be dropped by result without scanning. Misses
 * return null and are not cached.
 */
using System.Text.RegularExpressions;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.Contracts;
using System.Diagnostics.CodeAnalysis;
using Ixtarex.Collections;
using Ixtarex.Templates;
using Ixtarex.Logs;
using NV = Newtonsoft.Json.Linq.JValue;
using Newtonsoft.Json.Linq;

namespace Ixtarex.Engine
{
    // Nearer than Ixtarex.Collections, so HashSet is the plain set here.
    using System.Collections.Generic;

    public partial class NotificationKeySet
    {
        /// <summary>
        /// Holds each key asked for in Match and the master key it resolved to.
        /// </summary>
        private DictionaryQueryCache<string, string> ResultCache = new DictionaryQueryCache<string, string>();

        public void Add(string masterKey, string regex = null)
        {
            IEntry entry;
            if (regex != null)
                entry = new RegexEntry(masterKey, regex);
            else
                entry = new StringEntry(masterKey);
            // The indexer replaces an entry already stored under this master key instead of
            // throwing as Dictionary.Add would.
            Entries[masterKey] = entry;
            // A key cached under another master key might now reach the new entry first, so no
            // cached answer is kept.
            ResultCache.Clear();
        }

        private Dictionary<string, IEntry> Entries = new Dictionary<string, IEntry>();

        public void Remove(string masterKey)
        {
            if (!Entries.Remove(masterKey))
                return;
            // Only the cached answers that resolved to this master key are dropped.
            ResultCache.RemoveResultKey(masterKey);
        }

        /// <summary>
        /// String key
        /// </summary>
        private partial class StringEntry : IEntry
        {
            public StringEntry(string key)
            {
                Key = key;
            }

            public string Key { get; private set; }

            public bool Compare(string value)
            {
                // Ordinal, case-sensitive equality.
                return value == Key;
            }
        }

        /// <summary>
        /// Key with regex to match the actual stored key
        /// </summary>
        private partial class RegexEntry : IEntry
        {
            public RegexEntry(string key, string regex = null)
            {
                Key = key;
                // Without a regex the key itself is the pattern. IsMatch is unanchored, so pattern
                // "abc" also matches "xabcx".
                Regex = new Regex(regex ?? key, RegexOptions.ExplicitCapture | RegexOptions.CultureInvariant);
            }

            public string Key { get; private set; }

            public Regex Regex { get; private set; }

            public bool Compare(string value)
            {
                return Regex.IsMatch(value);
            }
        }

        /// <summary>
        /// The master key whose entry matches the key asked for, or null; each answer is cached.
        /// </summary>
        public string Match(string key)
        {
            string masterKey;
            if (ResultCache.TryGet(key, out masterKey))
                return masterKey;
            // Linear scan. If several entries match, the first one met while enumerating the
            // dictionary wins.
            foreach (var entry in Entries.Values)
            {
                if (entry.Compare(key))
                {
                    ResultCache.Add(key, entry.Key);
                    return entry.Key;
                }
            }
            // Misses are not cached, so each unmatched key scans every entry again on the next
            // call.
            return null;
        }

        private interface IEntry
        {
            bool Compare(string value);

            string Key { get; }
        }
    }

    public class DictionaryQueryCache<TQueryKey, TResultValue>
    {
        private object _lock = new object();
        private Dictionary<TQueryKey, TResultValue> Results = new Dictionary<TQueryKey, TResultValue>();

        /// <summary>
        /// Maps each result to the set of query keys cached with it, so RemoveResultKey can find
        /// them without scanning Results.
        /// </summary>
        private Dictionary<TResultValue, HashSet<TQueryKey>> ReverseLookup = new Dictionary<TResultValue, HashSet<TQueryKey>>();

        public void Add(TQueryKey queryKey, TResultValue resultKey)
        {
            Results[queryKey] = resultKey;

            HashSet<TQueryKey> queryKeys;
            if (!ReverseLookup.TryGetValue(resultKey, out queryKeys))
            {
                // First query for this result creates its set.
                ReverseLookup[resultKey] = queryKeys = new HashSet<TQueryKey>();
            }
            queryKeys.Add(queryKey);
        }

        public bool TryGet(TQueryKey queryKey, out TResultValue resultKey)
        {
            return Results.TryGetValue(queryKey, out resultKey);
        }

        public void RemoveResultKey(TResultValue resultKey)
        {
            HashSet<TQueryKey> queryKeys;
            if (!ReverseLookup.TryGetValue(resultKey, out queryKeys))
                return;
            // The reverse entry is dropped once, then every query key in its set is removed from
            // Results.
            ReverseLookup.Remove(resultKey);
            foreach (var key in queryKeys)
            {
                Results.Remove(key);
            }
        }

        public void RemoveQueryKey(TQueryKey queryKey)
        {
            TResultValue resultKey;
            if (!Results.TryGetValue(queryKey, out resultKey))
                return;
            Results.Remove(queryKey);
            // The indexer throws KeyNotFoundException if the result has no set. A set emptied here
            // stays in ReverseLookup.
            var wasPresent = ReverseLookup[resultKey].Remove(queryKey);
            Debug.Assert(wasPresent);
        }

        public void Clear()
        {
            // Both maps are cleared together so neither refers to entries missing from the other.
            Results.Clear();
            ReverseLookup.Clear();
        }
    }
}
