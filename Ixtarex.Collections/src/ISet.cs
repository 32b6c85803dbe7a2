/*
 * Untyped add and remove for a set. As SortedSet implements them, each returns whether the set
 * changed.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Ixtarex.Collections
{
    public interface ISet
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        bool RemoveItem(object item);
        [MethodImpl(MethodImplOptions.NoInlining)]
        bool AddItem(object item);
    }
}
