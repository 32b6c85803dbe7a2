/*
 * A comparer that can watch one item. Between SetTrackedItem and ClearTrackedItem it records an
 * item compared as lower than the tracked one. OrderedSet.Add reads that item from LastLower when
 * HasLower is true.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Ixtarex.Collections
{
    public interface ITrackingComparer<T> : IComparer<T>
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        void SetTrackedItem(T item);
        [MethodImpl(MethodImplOptions.NoInlining)]
        void ClearTrackedItem();
        T LastLower
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }
        bool HasLower
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }
    }
    
}
