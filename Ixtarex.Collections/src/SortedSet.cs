/*
 * Extends the framework's sorted set only by exposing its add and remove through the untyped ISet
 * interface. The constructors pass their arguments straight to the base class, so items that
 * compare equal under the comparer are kept once.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;


namespace Ixtarex.Collections
{
    public partial class SortedSet<T> : System.Collections.Generic.SortedSet<T>, ISet
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public SortedSet() : base()
        {

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SortedSet(IComparer<T> comparer) : base(comparer)
        {

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SortedSet(IEnumerable<T> collection) : base(collection)
        {

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SortedSet(IEnumerable<T> collection, IComparer<T> comparer) : base(collection, comparer)
        {

        }

        /// <summary>
        /// The untyped add and remove of ISet; item must be a T.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool AddItem(object item)
        {
            return this.Add((T)item);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool RemoveItem(object item)
        {
            // Uses the same cast as AddItem, so an item that is not a T throws. It returns false
            // when no item compares equal.
            return this.Remove((T)item);
        }
    }
}
