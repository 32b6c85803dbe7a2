using System;

namespace Ixtarex.Util
{
    /// <summary>
    /// Searches and cuts over arrays.
    /// </summary>
    public static class ArrayUtil
    {
        /// <summary>
        /// The index of the first item equal to the value; -1 when none is.
        /// </summary>
        public static int IndexOf<T>(T[] array, T value)
        {
            return Array.IndexOf(array, value);
        }

        /// <summary>
        /// A new array of the first length items: CutTail of [a, b, c] to 2 gives [a, b].
        /// </summary>
        public static T[] CutTail<T>(this T[] array, int length)
        {
            T[] result = new T[length];
            Array.Copy(array, result, length);
            return result;
        }
    }
}
