using System.Collections.Generic;

namespace Ixtarex.Engine.TableLoader
{
	/// <summary>
	/// A table whose rows are kept as a list, in the order they are added.
	/// </summary>
	public class GenericListTable<TElement> : TableBase where TElement : class
	{
		public List<TElement> Elements { get; private set; } = new List<TElement>();

		/// <summary>
		/// Adds one row; a derived table may look at each row as it comes in.
		/// </summary>
		/// <summary>
		/// Reads every row of the game data's table, in order: a TElement whose properties take the
		/// cells of their columns.
		/// </summary>
		public void FillDataWithTable(Database.Table table)
		{
			Clear();
			for (int i = 0; i < table.RowCount; ++i)
			{
				TElement element = new Database.Entry(table.Fields, table.Rows[i]).As<TElement>();
				if (element != null)
					AddElement(element);
			}
		}

		public override void AddElement(object element)
		{
			Elements.Add((TElement)element);
		}

		public override void Clear()
		{
			Elements.Clear();
		}
	}

	/// <summary>
	/// A table of rows keyed by a string (their Index column), where the key's case does not count.
	/// </summary>
	public class CaseInsensitiveTable<TElement> : GenericTable<string, TElement> where TElement : GenericElement<string>
	{
	}
}
