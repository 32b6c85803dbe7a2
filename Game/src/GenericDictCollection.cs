/*
 * A table collection that stores each added element twice: in a dictionary keyed by the element's
 * own id, which the indexer reads, and in a list that keeps insertion order for enumeration.
 * AddElement and Clear keep the two stores in step.
 */
using System.Collections.Generic;
using Ixtarex.Engine.TableLoader;
using System.Runtime.CompilerServices;
namespace Game
{
    public partial class GenericDictCollection<K, V> : TableBase, IEnumerable<V> where V : class, IHasId<K>
    {
        Dictionary<K, V> m_dictKeyToIndexVal = new Dictionary<K, V>();
        List<V> m_list = new List<V>();

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void AddElement(object element)
        {
            V asType = (V)element;
            // The cast throws first for an element that is not a V. Dictionary.Add then throws on
            // a duplicate id before the list is touched, so a rejected element is left out of both
            // stores.
            m_dictKeyToIndexVal.Add(asType.GetId(), (V)element);
            m_list.Add((V)element);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Clear()
        {
            m_dictKeyToIndexVal.Clear();
            m_list.Clear();
        }

        internal int TypeColumnIndex
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { }
        }
        public V this[K key]
        {
            // An id that was never added throws KeyNotFoundException rather than returning null.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return m_dictKeyToIndexVal[key]; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { }
        }

        public IEnumerator<V> GetEnumerator()
        {
            return m_list.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

    }
}
