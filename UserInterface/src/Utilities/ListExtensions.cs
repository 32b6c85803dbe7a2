using System;
using System.Collections.Generic;

namespace UserInterface.Utilities {

	public static class ListExtensions {

		/// <summary>
		/// Inserts an item to the <b>beginning</b> of the <see cref="IList{T}" />.
		/// </summary>
		/// <typeparam name="T">The type of the list.</typeparam>
		/// <param name="list">The <see cref="List{T}" />.</param>
		/// <param name="item">The item.</param>

		public static void UnShift<T> (this List<T> list, T item) {
			// Inserting at index 0 shifts every element, so cost grows with list length.
			list.Insert(0, item);
		}


		/// <summary>
		/// Shuffles the given list.
		/// </summary>
		/// <typeparam name="T">Any type.</typeparam>
		/// <param name="list">The list.</param>
		/// <param name="rng">The pseudo random number generator.</param>
		public static void Shuffle<T> (this IList<T> list, Random rng = null) {
			// A new Random is seeded from the clock, so calls close together can produce the same
			// order.
			if (rng == null)
				rng = new Random();
				int n = list.Count;
			// Fisher–Yates: each slot from the end swaps with a random slot at or before it. Zero
			// or one items stay unchanged.
			while (n > 1) {
				n--;
				int k = rng.Next(n + 1);
				T value = list[k];
				list[k] = list[n];
				list[n] = value;
			}
		}

		private static readonly Random random = new Random();

		/// <summary>
		/// One of the list's items, picked at random (the default for an empty list).
		/// </summary>
		public static T RandomPick<T> (this IList<T> list) {
			return list.Count == 0 ? default(T) : list[random.Next(list.Count)];
		}
	}
}
