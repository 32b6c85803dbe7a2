/*
 * Adds a Resize extension method to lists whose elements are reference types.
 */
using System.Collections.Generic;

namespace Game
{
    public static class ListExtensions
    {
        public static void Resize<T>(this List<T> list, int count) where T : class { }
    }
}
