using System;
using System.Collections.Generic;
using System.Collections;
using Ixtarex.Collections;
using System.Linq;

namespace Ixtarex.Engine
{
    // Nearer than Ixtarex.Collections, so HashSet is the plain set here.
    using System.Collections.Generic;

    /// <summary>
    /// LINQ-style extension class
    /// </summary>
    public static class LinqExtensions
    {
        public static IEnumerable<T[]> Pairs<T>(this IEnumerable<T> source, int chunkSize = 4)
        {
            return source.Chunk(2);
        }

        /// <summary>
        /// Whether the sequence holds nothing; a sequence not made yet (null) holds nothing too.
        /// </summary>
        public static bool IsEmpty<T>(this IEnumerable<T> source)
        {
            return source == null || !source.Any();
        }

        /// <summary>
        /// Adds every element of the sequence, in order, to the collection.
        /// </summary>
        public static void CopyTo<T>(this IEnumerable<T> source, ICollection<T> target)
        {
            foreach (T value in source)
                target.Add(value);
        }

        /// <summary>
        /// Hands the elements, as an array, and their count to the action:
        /// ToArray((arr, len) => ...) sees [a, b] and 2.
        /// </summary>
        public static void ToArray<T>(this IEnumerable<T> source, Action<T[], int> action)
        {
            T[] array = source.ToArray();
            action(array, array.Length);
        }

        /// <summary>
        /// Lazily yields the first element for each key and keeps source order. For keys 1, 2, 1 it
        /// yields the first and second elements. keySelector runs once per element.
        /// </summary>
        public static IEnumerable<TSource> Distinct<TSource, TKey>(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector)
        {
            var known = new HashSet<TKey>();
            foreach(TSource value in source)
            {
                var key = keySelector(value);
                if(known.Add(key))
                    yield return value;
            }
        }

        private static Random random = new Random();

        /// <summary>
        /// The first element that is a T; null when none is.
        /// </summary>
        public static T FirstOfType<T>(this IEnumerable source) where T : class
        {
            return source.OfType<T>().FirstOrDefault();
        }

        /// <summary>
        /// The first of the components that is a T; null when none is.
        /// </summary>
        public static T Get<T>(this IEnumerable<Component> components) where T : class
        {
            return components.FirstOfType<T>();
        }
    }

}
