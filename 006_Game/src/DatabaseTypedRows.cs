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
	}
}
