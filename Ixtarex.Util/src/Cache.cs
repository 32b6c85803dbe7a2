using System;
using System.Collections.Generic;

namespace Ixtarex.Util
{
    /// <summary>
    /// Values by key, each made by the loader the first time its key is asked for (a null value
    /// too). At most capacity values are kept: past it, the one asked for least recently goes.
    /// </summary>
    public class Cache<TKey, TValue>
    {
        private readonly int capacity;
        private readonly Func<TKey, TValue> loader;
        private readonly Dictionary<TKey, LinkedListNode<KeyValuePair<TKey, TValue>>> entries = new Dictionary<TKey, LinkedListNode<KeyValuePair<TKey, TValue>>>();
        private readonly LinkedList<KeyValuePair<TKey, TValue>> recent = new LinkedList<KeyValuePair<TKey, TValue>>();

        public Cache(int capacity, Func<TKey, TValue> loader)
        {
            this.capacity = capacity;
            this.loader = loader;
        }

        public TValue this[TKey key]
        {
            get
            {
                lock (entries)
                {
                    LinkedListNode<KeyValuePair<TKey, TValue>> node;
                    if (entries.TryGetValue(key, out node))
                    {
                        recent.Remove(node);
                        recent.AddFirst(node);
                        return node.Value.Value;
                    }

                    node = recent.AddFirst(new KeyValuePair<TKey, TValue>(key, loader(key)));
                    entries[key] = node;
                    if (recent.Count > capacity)
                    {
                        entries.Remove(recent.Last.Value.Key);
                        recent.RemoveLast();
                    }
                    return node.Value.Value;
                }
            }
        }
    }
}
