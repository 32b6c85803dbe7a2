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
		/// The rows of that table as items, each a new object whose properties the row's columns set
		/// (DataRowReader), of the class its "Type" column names (KindOf); a row of an abstract item
		/// type naming no class of it is logged and skipped. Empty without the database or the table.
		/// </summary>
		public static TList LoadArrayFromDB<TList, TItem>(Database database, string tableName) where TList : ICollection<TItem>, new()
		{
			return LoadArrayFromTable<TList, TItem>(database == null ? null : database.FindTable(tableName), tableName);
		}

		/// <summary>
		/// The rows of that table as items, as LoadArrayFromDB reads them (tableName names it in the
		/// log). Empty without the table.
		/// </summary>
		public static TList LoadArrayFromTable<TList, TItem>(Database.Table table, string tableName) where TList : ICollection<TItem>, new()
		{
			TList items = new TList();
			if (table == null)
				return items;
			int typeColumn = Array.IndexOf(table.Fields, "Type");
			for (int row = 0; row < table.RowCount; ++row)
			{
				string kind = typeColumn < 0 ? null : Convert.ToString(table[row, typeColumn], CultureInfo.InvariantCulture);
				Type type = KindOf(typeof(TItem), kind);
				if (type == null)
				{
					Ixtarex.Log.Warning("LoadArrayFromDB: row " + row + " of " + tableName + " names no " + typeof(TItem).Name + " kind (" + kind + ")");
					continue;
				}
				object item = Activator.CreateInstance(type);
				DataRowReader.SetProperties(item, table, row, 0);
				items.Add((TItem)item);
			}
			return items;
		}

		/// <summary>
		/// Fills the list with the rows of that table (LoadArrayFromDB), after what it held.
		/// </summary>
		public static void Select<T>(this Database database, List<T> list, string tableName)
		{
			list.AddRange(LoadArrayFromDB<List<T>, T>(database, tableName));
		}

		/// <summary>
		/// The class a row of that kind makes: the class named kind + the item type's name (Currency
		/// -> CurrencyLootTableData), else the class named kind (CurrencyReward), in the item type's
		/// namespace and derived from it; without such a class the item type itself, or null when it
		/// is abstract.
		/// </summary>
		internal static Type KindOf(Type itemType, string kind)
		{
			if (!string.IsNullOrEmpty(kind))
			{
				foreach (string name in new[] { kind + itemType.Name, kind })
				{
					Type type = itemType.Assembly.GetType(itemType.Namespace + "." + name);
					if (type != null && !type.IsAbstract && itemType.IsAssignableFrom(type))
						return type;
				}
			}
			return itemType.IsAbstract ? null : itemType;
		}
	}
}
