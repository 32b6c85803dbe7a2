using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Ixtarex.Collections
{
    public partial class TrackingComparer<T> : ITrackingComparer<T>
    {
        private T trackedItem;
        private T lastLower;
        private bool hasLower;
        private bool track;
        private IEqualityComparer<T> equalityComparer;
        private IComparer<T> comparer;
        
        /// <summary>
        /// Either comparer may be null; both are stored as given.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public TrackingComparer(IComparer<T> comparer = null, IEqualityComparer<T> equalityComparer = null)
            
        {
            this.comparer = comparer;
            this.equalityComparer = equalityComparer;
        }

        /// <summary>
        /// Each call returns a new instance because a comparer carries its own tracked item and
        /// lower state, and a shared one would mix them.
        /// </summary>
        public static TrackingComparer<T> Default
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return new TrackingComparer<T>();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetTrackedItem(T value)
        {
            trackedItem = value;
            track = true;
            // Each tracking starts with no lower item found yet.
            lastLower = default(T);
            hasLower = false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ClearTrackedItem()
        {
            // Resetting to default lets go of the tracked item's reference.
            trackedItem = default(T);
            track = default(bool);
        }

        /// <summary>
        /// Compares with the given comparer, or the default one. While an item is tracked, every
        /// item compared with it and found lower becomes LastLower: in a search down a sorted
        /// tree that ends as the greatest item below the tracked one.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int Compare(T x, T y)
        {
            int result = (comparer ?? Comparer<T>.Default).Compare(x, y);

            if (track)
            {
                IEqualityComparer<T> equality = equalityComparer ?? EqualityComparer<T>.Default;

                if (result > 0 && equality.Equals(x, trackedItem))
                {
                    lastLower = y;
                    hasLower = true;
                }
                else if (result < 0 && equality.Equals(y, trackedItem))
                {
                    lastLower = x;
                    hasLower = true;
                }
            }

            return result;
        }

        public T LastLower
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return lastLower; }
        }

        public bool HasLower
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return hasLower; }
        }
    }
}
