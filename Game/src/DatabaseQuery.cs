using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// A query over a loaded database table: Select(columns).From(table).Where(column).Equal(value)
	/// .OrderBy(column), then ToResult(column) or ToObject&lt;T&gt;(index). "_rowId" names a row's
	/// place in its table.
	/// </summary>
	public class DatabaseQuery
	{
		public const string RowId = "_rowId";

		private readonly string columns;
		private Database.Table table;
		private List<int> rows = new List<int>();

		public DatabaseQuery(string columns)
		{
			this.columns = columns;
		}

		/// <summary>
		/// The rows of the loaded table of that name (none when no database loaded holds it).
		/// </summary>
		public DatabaseQuery From(string tableName)
		{
			table = Database.FindLoadedTable(tableName);
			rows = table == null ? new List<int>() : Enumerable.Range(0, table.RowCount).ToList();
			return this;
		}

		/// <summary>
		/// A condition on that column; its Equal keeps the rows holding the value.
		/// </summary>
		public Condition Where(string column)
		{
			return new Condition(this, column);
		}

		public DatabaseQuery OrderBy(string column)
		{
			rows = rows.OrderBy(row => Cell(row, column), Comparer<object>.Create(CompareCells)).ToList();
			return this;
		}

		/// <summary>
		/// The first row's cell of that column as text; null without a row.
		/// </summary>
		public string ToResult(string column)
		{
			return rows.Count == 0 ? null : Convert.ToString(Cell(rows[0], column), CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// The row at that place as a new T whose properties its columns set; default without it.
		/// </summary>
		public T ToObject<T>(int index) where T : class
		{
			if (index < 0 || index >= rows.Count)
				return default(T);
			return new Database.Entry(table.Fields, table.Rows[rows[index]]).As<T>();
		}

		private object Cell(int row, string column)
		{
			if (column == RowId)
				return row;
			int index = Array.IndexOf(table.Fields, column);
			return index < 0 ? null : table[row, index];
		}

		private static int CompareCells(object a, object b)
		{
			if (a == null || b == null)
				return a == null ? (b == null ? 0 : -1) : 1;
			if (a is IComparable && a.GetType() == b.GetType())
				return ((IComparable)a).CompareTo(b);
			return string.Compare(Convert.ToString(a, CultureInfo.InvariantCulture), Convert.ToString(b, CultureInfo.InvariantCulture), StringComparison.Ordinal);
		}

		public class Condition
		{
			private readonly DatabaseQuery query;
			private readonly string column;

			public Condition(DatabaseQuery query, string column)
			{
				this.query = query;
				this.column = column;
			}

			/// <summary>
			/// Keeps the rows whose cell in the column reads as the value.
			/// </summary>
			public DatabaseQuery Equal(object value)
			{
				string text = Convert.ToString(value, CultureInfo.InvariantCulture);
				query.rows = query.rows.Where(row => Convert.ToString(query.Cell(row, column), CultureInfo.InvariantCulture) == text).ToList();
				return query;
			}
		}
	}
}
