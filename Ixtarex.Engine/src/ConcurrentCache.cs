using System.Collections.Concurrent;
using System.Collections.Generic;

namespace Ixtarex.Engine
{
    /// <summary>
    /// Values kept by key and shared across threads; Value holds them.
    /// </summary>
    public class ConcurrentCache<TKey, TValue>
    {
        public ConcurrentCache(IEqualityComparer<TKey> comparer = null)
        {
            Value = new ConcurrentDictionary<TKey, TValue>(comparer ?? EqualityComparer<TKey>.Default);
        }

        public ConcurrentDictionary<TKey, TValue> Value { get; private set; }

        public void Clear()
        {
            Value.Clear();
        }
    }
}
