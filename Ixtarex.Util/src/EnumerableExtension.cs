using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtarex.Util
{
    /// <summary>
    /// Tests over the items of a sequence.
    /// </summary>
    public static class EnumerableExtension
    {
        /// <summary>
        /// True when both sequences hold the same items as many times each, in any order.
        /// </summary>
        public static bool ScrambledEquals<T>(this IEnumerable<T> first, IEnumerable<T> second)
        {
            return first.OrderBy(item => item).SequenceEqual(second.OrderBy(item => item));
        }

        /// <summary>
        /// True when every item passes the test (an empty sequence does).
        /// </summary>
        public static bool ForAll<T>(this IEnumerable<T> items, Func<T, bool> test)
        {
            return items.All(test);
        }

        /// <summary>
        /// True when at least one item passes the test.
        /// </summary>
        public static bool ForAny<T>(this IEnumerable<T> items, Func<T, bool> test)
        {
            return items.Any(test);
        }
    }
}
