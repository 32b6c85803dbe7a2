using System.Collections.Generic;

namespace Game
{
	/// <summary>
	/// A data row with a rank of its own, by which its table is kept in order.
	/// </summary>
	public interface ISortValue
	{
		int SortValue { get; }
	}

	/// <summary>
	/// Orders data rows by their sort value, lowest first.
	/// </summary>
	public class SortValueComparer<T> : IComparer<T> where T : ISortValue
	{
		public int Compare(T x, T y)
		{
			return x.SortValue.CompareTo(y.SortValue);
		}
	}
}
