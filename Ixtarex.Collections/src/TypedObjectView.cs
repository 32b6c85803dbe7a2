using System;
using System.Collections;
using System.Collections.Generic;

namespace Ixtarex.Collections
{
	/// <summary>
	/// A read-only view of objects by their id, taken when it is made: when two objects give the
	/// same id, the later one stands for it.
	/// </summary>
	public class TypedObjectView<T> : IEnumerable<T>
	{
		private readonly Dictionary<string, T> byId = new Dictionary<string, T>();

		public TypedObjectView(IEnumerable<T> items, Func<T, string> idOf)
		{
			foreach (T item in items)
			{
				byId[idOf(item)] = item;
			}
		}

		/// <summary>
		/// The object of that id; throws KeyNotFoundException when the view has none.
		/// </summary>
		public T this[string id]
		{
			get { return byId[id]; }
		}

		public IEnumerable<string> Keys
		{
			get { return byId.Keys; }
		}

		public bool Contains(string id)
		{
			return byId.ContainsKey(id);
		}

		public IEnumerator<T> GetEnumerator()
		{
			return byId.Values.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
