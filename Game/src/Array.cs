/*
 * Wraps a List<T> for read-only access. The indexer, Last and Count all read through Elems, so
 * assigning Elems replaces the whole contents at once.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System;

namespace Game
{
    public class Array<T>
    {
        private List<T> elems;
        public List<T> Elems { get { return elems; } [MethodImpl(MethodImplOptions.NoInlining)] set { elems = value; } }
        
        public T this[int idx] { [MethodImpl(MethodImplOptions.NoInlining)] get { return Elems[idx]; } }
        /// <summary>
        /// Throws on an empty list, because Count - 1 is then -1.
        /// </summary>
        public T Last { [MethodImpl(MethodImplOptions.NoInlining)] get { return Elems[Elems.Count - 1]; } }
        public int Count { [MethodImpl(MethodImplOptions.NoInlining)] get { return Elems.Count; } }
    }
}
