using System;
using System.Collections.Generic;

namespace Ixtarex.Util
{
	/// <summary>
	/// Items kept for reuse, by type.
	/// </summary>
	public static class Pool
	{
		private static readonly Dictionary<Type, Stack<object>> freeItems = new Dictionary<Type, Stack<object>>();

		/// <summary>
		/// Gives an item of that type: one given back before when there is one (true), else a new one (false).
		/// </summary>
		public static bool TryGetItem<T>(out T item) where T : new()
		{
			Stack<object> free;
			if (freeItems.TryGetValue(typeof(T), out free) && free.Count > 0)
			{
				item = (T)free.Pop();
				return true;
			}
			item = new T();
			return false;
		}
	}
}
