/*
 * Untyped view of a linked list. It gives the count and the first item, adds at either end,
 * removes by item and enumerates. Both add methods return an object rather than a bool, and what
 * that object is depends on the implementer.
 */
using System.Collections;
using System.Runtime.CompilerServices;

namespace Ixtarex.Collections
{
    public interface ILinkedList
    {
        int Count
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }

        object FirstItem
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        object AddItemFirst(object item);

        [MethodImpl(MethodImplOptions.NoInlining)]
        object AddItemLast(object item);

        [MethodImpl(MethodImplOptions.NoInlining)]
        bool RemoveItem(object item);

        [MethodImpl(MethodImplOptions.NoInlining)]
        IEnumerator GetEnumerator();
    }
}
