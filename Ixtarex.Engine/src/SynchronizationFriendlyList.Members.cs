using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace Ixtarex.Engine
{
    /// <summary>
    /// The members of IList&lt;T&gt; and IList that go through the list's own reported Add and RemoveAt.
    /// </summary>
    public partial class SynchronizationFriendlyList<T>
    {
        public int IndexOf(T item)
        {
            return this.list.IndexOf(item);
        }

        public bool Contains(T item)
        {
            return this.list.Contains(item);
        }

        /// <summary>
        /// An item not in the list changes nothing and raises no event.
        /// </summary>
        public bool Remove(T item)
        {
            int index = this.list.IndexOf(item);
            if (index < 0)
                return false;
            this.RemoveAt(index);
            return true;
        }

        public IEnumerator<T> GetEnumerator()
        {
            return this.list.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        int IList.Add(object value)
        {
            this.Add((T)value);
            return this.list.Count - 1;
        }

        bool IList.Contains(object value)
        {
            return ((IList)this.list).Contains(value);
        }

        int IList.IndexOf(object value)
        {
            return ((IList)this.list).IndexOf(value);
        }
    }
}
