using System.Collections.Generic;

namespace Ixtarex.OnlinePlatform
{
    public static class ListExtension
    {
        /// <summary>
        ///     Utility function to add an item to a List only if a condition is true
        /// </summary>
        /// <typeparam name="T">The type of the List</typeparam>
        /// <param name="array">The List</param>
        /// <param name="condition">The condition to be true for the item to be added</param>
        /// <param name="value">The value to add</param>
        public static void AddIf<T>(this List<T> array, bool condition, T value)
        {
            // The caller evaluates value even when condition is false. A null list throws only
            // when condition is true.
            if (condition)
                array.Add(value);
        }
    }
}
