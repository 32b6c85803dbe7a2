/*
 * Tracks pooled instances of a reference type T in two structures: a dictionary maps every
 * instance the pool holds to its record, and a queue holds the records that are free. TotalCount,
 * FreeCount and UsedCount are read from these: the dictionary's size, the queue's length and their
 * difference. Apart from any one pool, a static list shared by all ObjectPool<T> of the same T
 * holds objects between Keep and Release, and Destroy empties it and disposes what it held. Every
 * read and change of that list takes a lock on the list itself.
 */
namespace Ixtarex.Engine
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;

    public class ObjectPool<T> : IDisposable
        where T : class
    {
        private bool autoDispose;
        private Func<T> createInstance;
        private Action<T> destroyInstance;
        private int minCount;
        private int maxCount;
        private int softMaxCount;
        private int destroyCount;
        private int effectiveMin;
        private int effectiveMax;
        private int effectiveSoft;
        private ObjectPoolUsageInfo usageInfo;
        /// <summary>
        /// Records waiting to be handed out; FreeCount is its length.
        /// </summary>
        private Queue<PooledObjectInfo> free;
        /// <summary>
        /// Every instance held, free or in use, keyed by the instance itself; TotalCount and
        /// AllObjects read it.
        /// </summary>
        private ConcurrentDictionary<T, PooledObjectInfo> objects;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ObjectPool(int minCount, Func<T> createInstance, Action<T> destroyInstance = null)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ObjectPool(Func<T> createInstance, Action<T> destroyInstance = null)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ObjectPool()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Reset()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void FreeObject(PooledObjectInfo info)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DestroyObject(PooledObjectInfo info)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateBounds()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Clean()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DestroyAll()
        {
        }

        public int MinSize
        {
            [MethodImpl(MethodImplOptions.NoInlining)] set
            {
            }
        }

        public int SoftMaxSize
        {
            [MethodImpl(MethodImplOptions.NoInlining)] set
            {
            }
        }

        public int MaxSize
        {
            [MethodImpl(MethodImplOptions.NoInlining)] set
            {
            }
        }

        public bool AutoDispose
        {
            [MethodImpl(MethodImplOptions.NoInlining)] set
            {
            }
        }

        public int TotalCount
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get
            {
                return this.objects.Count;
            }
        }

        public int FreeCount
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get
            {
                return this.free.Count;
            }
        }

        public int UsedCount
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get
            {
                // Instances handed out and not back yet: with 10 held and 3 queued as free, this
                // gives 7. The two counts are read one after the other, not as one step.
                return this.TotalCount - this.FreeCount;
            }
        }

        public Func<T> CreateInstance
        {
            [MethodImpl(MethodImplOptions.NoInlining)] set
            {
            }
        }

        public Action<T> DestroyInstance
        {
            [MethodImpl(MethodImplOptions.NoInlining)] set
            {
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void OnDestroyInstance(T instance)
        {
        }

        public ObjectPoolUsageInfo UsageInfo
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get
            {
                return this.usageInfo;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ResetUsage()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
        }

        public IEnumerable<T> AllObjects
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get
            {
                return this.objects.Keys;
            }
        }

        /// <summary>
        /// Per-instance record, stored as the value in objects and queued in free.
        /// </summary>
        private class PooledObjectInfo
        {
            public readonly T Instance;
            public readonly IPoolable Poolable;
            public bool Free;
            public bool NeedReset;

            [MethodImpl(MethodImplOptions.NoInlining)]
            public PooledObjectInfo(T instance)
            {
                this.NeedReset = true;
                this.Instance = default(T);
                this.Poolable = null;
            }
        }

        /// <summary>
        /// Static per closed generic type: all pools of one T share this list, while
        /// ObjectPool&lt;A&gt; and ObjectPool&lt;B&gt; each have their own. A kept item stays
        /// referenced here, so the garbage collector cannot reclaim it until Release or Destroy
        /// drops it.
        /// </summary>
        static readonly List<T> kept = new List<T>();

        /// <summary>
        /// Keeps an object of T until it is released or Destroy drops it.
        /// </summary>
        public static void Keep(T item)
        {
            // List<T> does not synchronize itself, so each change is made under the list's own
            // lock.
            lock (kept)
                kept.Add(item);
        }

        /// <summary>
        /// Removes only the first occurrence of item: an item kept twice must be released twice,
        /// and releasing one that is not kept does nothing.
        /// </summary>
        public static void Release(T item)
        {
            lock (kept)
                kept.Remove(item);
        }

        /// <summary>
        /// Drops every object of T kept: each disposable one is disposed.
        /// </summary>
        public static void Destroy()
        {
            T[] items;
            lock (kept)
            {
                // The list is copied and cleared under the lock, and the items are disposed after
                // the lock is left. Other threads calling Keep or Release then wait only for the
                // copy, not for every Dispose, and anything kept while disposal runs stays in the
                // list for the next Destroy.
                items = kept.ToArray();
                kept.Clear();
            }
            foreach (var item in items)
                (item as IDisposable)?.Dispose();
        }
    }

    /// <summary>
    /// Counters of pool activity. Being a struct, UsageInfo hands back a copy, so changing its
    /// fields leaves the pool's own counters as they were.
    /// </summary>
    public struct ObjectPoolUsageInfo
    {
        public int TotalCreateCount;
        public int OverMinCreateCount;
        public int OverMaxFailCount;
        public int OverSoftDestroyCount;
        public int PeekInstanceCount;
        public int TotalTakeCount;
        public long AccumulatedTotalFreeCount;
        public long AccumulatedTotalCount;

        public float RecyclingEfficiency
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get
            {
                return default(float);
            }
        }

        public float MemoryEfficiency
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get
            {
                return default(float);
            }
        }
    }

    /// <summary>
    /// An instance that a pool holds and hands out again.
    /// </summary>
    public interface IPoolable
    {
    }
}
