using System.Collections.Generic;

namespace UserInterface
{
	/// <summary>
	/// Checks on the collections the views show.
	/// </summary>
	public static class CollectionExtensions
	{
		/// <summary>
		/// Whether the collection is null or holds nothing.
		/// </summary>
		public static bool IsNullOrEmpty<T>(this ICollection<T> collection)
		{
			return collection == null || collection.Count == 0;
		}
	}
}
