using System;
using System.Collections.Generic;

namespace Ixtarex.Util
{
	/// <summary>
	/// Items kept for reuse, by type.
	/// </summary>
	public static class Pool
	{
		private static readonly Dictionary<Type, Stack<object>> items = new Dictionary<Type, Stack<object>>();

		/// <summary>
		/// Gives an item of that type; true when it is one given back before (Return), else a new
		/// one (false).
		/// </summary>
		public static bool TryGetItem<T>(out T item) where T : new()
		{
			lock (items)
			{
				if (items.TryGetValue(typeof(T), out var stack) && stack.Count > 0)
				{
					item = (T)stack.Pop();
					return true;
				}
			}
			item = new T();
			return false;
		}

		/// <summary>
		/// Gives an item back, kept for the next TryGetItem of its type.
		/// </summary>
		public static void Return(object item)
		{
			lock (items)
			{
				if (!items.TryGetValue(item.GetType(), out var stack))
					items[item.GetType()] = stack = new Stack<object>();
				stack.Push(item);
			}
		}
	}
}
