/*
 * Routed event arguments that carry one item of type T, set once by the constructor through a
 * private setter.
 */
using System.Runtime.CompilerServices;

namespace Ixtarex.Util
{
    public class ItemRoutedEventArgs<T> : RoutedEventArgs
    {
        private T item;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ItemRoutedEventArgs(T item)
        {
            Item = item;
        }

        public T Item { [MethodImpl(MethodImplOptions.NoInlining)]
            private set { item = value; } [MethodImpl(MethodImplOptions.NoInlining)]
            get { return item; } }
    }
}
