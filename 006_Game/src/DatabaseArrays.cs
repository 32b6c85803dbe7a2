using System;
using System.Collections.Generic;
using System.Globalization;
using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// The rows of a database table read as a list of data objects.
	/// </summary>
	public static class DatabaseArrays
	{
		/// <summary>
		/// The rows of that table as items, each a new TItem whose properties the row's columns set
		/// (DataRowReader). For an abstract TItem each row's "Type" column names its class: the kind
		/// followed by TItem's name in TItem's namespace (Currency -> CurrencyLootTableData); a row of
		/// an unknown kind is logged and skipped. Empty without the database or the table.
		/// </summary>
		public static TList LoadArrayFromDB<TList, TItem>(Database database, string tableName) where TList : ICollection<TItem>, new()
		{
			TList items = new TList();
			Database.Table table = database == null ? null : database.FindTable(tableName);
			if (table == null)
				return items;
			int typeColumn = Array.IndexOf(table.Fields, "Type");
			for (int row = 0; row < table.RowCount; ++row)
			{
				Type type = typeof(TItem);
				if (type.IsAbstract)
				{
					string kind = typeColumn < 0 ? null : Convert.ToString(table[row, typeColumn], CultureInfo.InvariantCulture);
					type = string.IsNullOrEmpty(kind) ? null : type.Assembly.GetType(type.Namespace + "." + kind + type.Name);
					if (type == null)
					{
						Ixtarex.Log.Warning("LoadArrayFromDB: row " + row + " of " + tableName + " names no " + typeof(TItem).Name + " kind (" + kind + ")");
						continue;
					}
				}
				object item = Activator.CreateInstance(type);
				DataRowReader.SetProperties(item, table, row, 0);
				items.Add((TItem)item);
			}
			return items;
		}
	}
}
