using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using Ixtarex.Aspects;
using Ixtarex.Collections;

namespace Ixtarex.Util
{
	public static class MoreLinq
	{
		#region ForEach
		/// <summary>
		/// Performs the specified action on each element of the enumerable
		/// </summary>
		public static void ForEach<T>(this IEnumerable<T> enumerable, Action<T> action)
		{
			// Runs eagerly, unlike deferred LINQ operators; an exception thrown by action ends the
			// loop.
			foreach (var item in enumerable)
			{
				action(item);
			}
		}
		#endregion
		#region SafeSelect
		/// <summary>
		/// Projects each element, leaving out the null elements and the null results
		/// </summary>
		public static IEnumerable<TResult> SafeSelect<T, TResult>(this IEnumerable<T> enumerable, Func<T, TResult> selector)
		{
			if (enumerable == null)
				yield break;
			foreach (var item in enumerable)
			{
				if (item == null)
					continue;
				var result = selector(item);
				if (result != null)
					yield return result;
			}
		}
		#endregion
		#region Shuffle
		class Comparer<T> : IComparer<T>
		{
			Func<T, T, int> compare;

			public Comparer(Func<T, T, int> compare)
			{
				this.compare = compare;
			}

			public int Compare(T x, T y)
			{
				return compare(x, y);
			}
		}

		/// <summary>
		/// Shuffle a list using the provided random number generator
		/// </summary>
		/// <param name="firstElements">If set, random shuffle only the first elements</param>
		public static void Shuffle(this IList source, System.Random rng, int firstElements = -1)
		{
			if (source == null)
				throw new ArgumentNullException("source");
			if (rng == null)
				throw new ArgumentNullException("rng");

			// A negative value, the default -1, or one above Count shuffles the whole list. A
			// value of 0 leaves it unchanged.
			if (firstElements < 0 || firstElements > source.Count)
			{
				firstElements = source.Count;
			}

			// Slot i takes a random element from i to the end. With Count 5 and i 2, swapIndex
			// falls in 2..4.
			for (int i = 0; i < firstElements; i++)
			{
				int remainingElements = source.Count - i;
				int swapIndex = rng.Next(remainingElements) + i;
				// A public Swap method on the concrete list type is preferred when present.
				// GetMethod throws if several Swap overloads exist.
				var swap = source.GetType().GetMethod("Swap");
				if(swap != null)
				{
					swap.Invoke(source, new object[] {i,swapIndex});
				}
				else
				{
					var temp = source [i];
					source [i] = source [swapIndex];
					source [swapIndex] = temp;
				}
			}
		}
		#endregion
		#region Populate
		/// <summary>
		/// Populates the array with the specified value
		/// </summary>
		public static void Populate<T>(this T[] arr, T value)
		{
			// Every slot gets the same value, and an empty array is left as it is.
			if (arr == null) throw new ArgumentNullException("arr");
			for (var i = 0; i < arr.Length; i++)
				arr[i] = value;
		}
		#endregion
		#region Filter
		/// <summary>
		/// The elements that pass the test, in their order
		/// </summary>
		public static IEnumerable<T> Filter<T>(this IEnumerable<T> enumerable, Func<T, bool> test)
		{
			return enumerable.Where(test);
		}
		#endregion
	}
}
