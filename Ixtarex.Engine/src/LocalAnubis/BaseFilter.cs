/*
 * Decides whether a room's JSON satisfies a set of name/value filters. The static constructor
 * registers the built-in filters by name, each a Filter<T> that pairs a room field with a
 * comparison. Matches looks each requested name up there; for a name that is not registered, it
 * builds a CustomFilter that tests the room field of that name for equality. A room matches only
 * when every filter passes, and checking stops at the first failure.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine.LocalAnubis {
    public abstract class BaseFilter {
        private static Func<string, string, bool> EQ_STR;

        private static Func<string, string, bool> NEQ_STR;

        private static Func<bool?, string, bool> EQ_BOOL;

        private static Func<int?, string, bool> GE_INT;

        private static Func<JArray, string, bool> CONTAINS;

        private static Dictionary<string, BaseFilter> Filters;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public BaseFilter() {
        }

        /// <summary>
        /// Whether the room (its JSON) passes the filter with the value it was given.
        /// </summary>
        public abstract bool Match(JObject room, string value);

        /// <summary>
        /// Whether the room passes every filter, each named by a key of Filters or else by the room
        /// field it must equal.
        /// </summary>
        public static bool Matches(JObject room, IDictionary<string, string> filters) {
            if (filters == null) {
                return true;
            }
            foreach (var filter in filters) {
                BaseFilter known;
                // The lookup is case-sensitive: "Capacity":"4" keeps rooms whose capacity is at
                // least 4, while "capacity":"4" falls through to an equality test and keeps only
                // rooms whose capacity is exactly 4.
                if (!Filters.TryGetValue(filter.Key, out known)) {
                    known = new CustomFilter(filter.Key);
                }
                if (!known.Match(room, filter.Value)) {
                    return false;
                }
            }
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static BaseFilter() {
            EQ_STR = (string t, string v) => t == v;
            NEQ_STR = (string t, string v) => t != v;
            EQ_BOOL = (bool? t, string v) => t.Value == (v == "true");
            // A null room value gives false, because a lifted comparison with null is false;
            // int.Parse throws FormatException for a non-integer filter value, and the exception
            // leaves Matches.
            GE_INT = (int? t, string v) => t >= int.Parse(v);
            CONTAINS = (JArray t, string v) => t.Select(f => f.Value<string>()).Contains(v);
            Filters = new Dictionary<string, BaseFilter>() {
                { "Capacity", new Filter<int?>("capacity", GE_INT) },
                { "Score", new Filter<string>("score", EQ_STR) },
                { "midgame_join", new Filter<bool?>("midgame_join", EQ_BOOL) },
                { "Tags", new Filter<JArray>("tags", CONTAINS) },
                { "mode", new Filter<JArray>("tags", (JArray t, string v) => CONTAINS(t, "mode=" + v)) }
            };
        }
    }
}
