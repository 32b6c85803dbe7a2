using System;
using System.Collections.Generic;

namespace Ixtarex.Collections
{
	/// <summary>
	/// Sets kept for reuse: GetInstance lends one, and disposing what it returns gives the set back.
	/// A set comes back as it was left (its items are not cleared).
	/// </summary>
	public class HashSetPool<T>
	{
		static readonly HashSetPool<T> current = new HashSetPool<T>();

		/// <summary>
		/// The pool of the program.
		/// </summary>
		public static HashSetPool<T> Current
		{
			get { return current; }
		}

		readonly Stack<HashSet<T>> free = new Stack<HashSet<T>>();

		/// <summary>
		/// Lends a set (one given back before, else a new one) until the returned handle is disposed.
		/// </summary>
		public IDisposable GetInstance(out HashSet<T> set)
		{
			lock (free)
				set = free.Count > 0 ? free.Pop() : new HashSet<T>();
			return new Lease(this, set);
		}

		sealed class Lease : IDisposable
		{
			HashSetPool<T> pool;
			readonly HashSet<T> set;

			public Lease(HashSetPool<T> pool, HashSet<T> set)
			{
				this.pool = pool;
				this.set = set;
			}

			public void Dispose()
			{
				if (pool == null)
					return;
				lock (pool.free)
					pool.free.Push(set);
				pool = null;
			}
		}
	}
}
