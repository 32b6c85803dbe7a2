/*
 * A table collection that keeps its elements in one list, in the order they are added or inserted,
 * and enumerates them in that order. AddElement casts each incoming object to T.
 */
using System.Collections.Generic;
using Ixtarex.Engine.TableLoader;
using Ixtarex.Util;
using System.Runtime.CompilerServices;

namespace Game
{
    public partial class GenericListCollection<T> : TableBase, IEnumerable<T> where T : class
    {
        List<T> m_list = new List<T>();

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void AddElement(object element)
        {
            m_list.Add((T)element);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void InsertElement(int index, T item)
        {
            // The index must lie between 0 and the current count. An index equal to the count
            // appends, and an index outside that range throws ArgumentOutOfRangeException.
            m_list.Insert(index, item);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Clear()
        {
            m_list.Clear();
        }

        public IEnumerator<T> GetEnumerator()
        {
            return m_list.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        internal int TypeColumnIndex
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { }
        }
    }
}
