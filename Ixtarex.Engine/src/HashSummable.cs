using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
    /// <summary>
    /// The hash sums of objects by their type: the function registered for a type gives the sum
    /// of each of its objects.
    /// </summary>
    public static class HashSummable
    {
        private static readonly Dictionary<Type, Func<object, long>> hashSums = new Dictionary<Type, Func<object, long>>();

        /// <summary>
        /// Registers the hash sum of the objects of type T; a later registration replaces it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void RegisterHashSum<T>(Func<T, long> hashSum)
        {
            hashSums[typeof(T)] = value => hashSum((T)value);
        }
    }
}
