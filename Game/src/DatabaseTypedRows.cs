using System;
using System.Collections.Generic;
using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// Typed rows of the game's tables: the table named after a row type, each row read into a new
	/// object of that type (each column sets the property of its name).
	/// </summary>
	public static class DatabaseTypedRows
	{
		/// <summary>
		/// The rows of the table named like <paramref name="type"/>, each as a new T; none when the
		/// database has no such table.
		/// </summary>
		public static IEnumerable<T> GetData<T>(this Database database, Type type) where T : new()
		{
			Database.Table table = database.FindTable(type.Name);
			if (table == null)
				yield break;
			for (int row = 0; row < table.RowCount; ++row)
			{
				T element = new T();
				DataRowReader.SetProperties(element, table, row, 0);
				yield return element;
			}
		}

		/// <summary>
		/// One row of a table read into a new T (each column sets the property of its name).
		/// </summary>
		public static T GetTableObject<T>(this Database.Table table, int row) where T : new()
		{
			T element = new T();
			DataRowReader.SetProperties(element, table, row, 0);
			return element;
		}

		/// <summary>
		/// The rows of the table named like T, each as a new T, keyed by the row's first cell (its
		/// id); empty when the database has no such table.
		/// </summary>
		public static Dictionary<string, T> GetTable<T>(this Database database) where T : new()
		{
			Dictionary<string, T> rows = new Dictionary<string, T>();
			Database.Table table = database.FindTable(typeof(T).Name);
			if (table == null)
				return rows;
			for (int row = 0; row < table.RowCount; ++row)
			{
				T element = new T();
				DataRowReader.SetProperties(element, table, row, 0);
				rows[System.Convert.ToString(table[row, 0], System.Globalization.CultureInfo.InvariantCulture)] = element;
			}
			return rows;
		}
	}
}
