using System;
using System.Collections.Generic;

namespace UserInterface.Utilities {

	/// <summary>
	/// Same behaviour as ListExtensions, called without extension syntax.
	/// </summary>
	public class ListUtilities {

		/// <summary>
		/// Inserts an item to the <b>beginning</b> of the <see cref="IList{T}" />.
		/// </summary>
		/// <typeparam name="T">The type of the list.</typeparam>
		/// <param name="list">The <see cref="List{T}" />.</param>
		/// <param name="item">The item.</param>

		public static void UnShift<T> (List<T> list, T item) {
			list.Insert(0, item);
		}


		/// <summary>
		/// Shuffles the given list.
		/// </summary>
		/// <typeparam name="T">Any type.</typeparam>
		/// <param name="list">The list.</param>
		/// <param name="rng">The pseudo random number generator.</param>
		public static void Shuffle<T> (IList<T> list, Random rng = null) {
			// A new Random is seeded from the clock, so calls close together may shuffle alike.
			if (rng == null)
				rng = new Random();
				int n = list.Count;
			while (n > 1) {
				n--;
				// k can equal n, so an item may stay put. This keeps every order equally likely.
				int k = rng.Next(n + 1);
				T value = list[k];
				list[k] = list[n];
				list[n] = value;
			}
		}
	}
}
