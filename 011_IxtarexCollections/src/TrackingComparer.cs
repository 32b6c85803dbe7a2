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
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ClearTrackedItem()
        {
            // Resetting to default lets go of the tracked item's reference.
            trackedItem = default(T);
            track = default(bool);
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
