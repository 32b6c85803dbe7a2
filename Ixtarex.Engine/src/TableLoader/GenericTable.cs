using System.Collections.Generic;
using Newtonsoft.Json;

namespace Ixtarex.Engine.TableLoader
{
	/// <summary>
	/// One row of a typed table, found by its key.
	/// </summary>
	public class GenericElement<TKey>
	{
	}

	/// <summary>
	/// A table of rows of one type, read from its JSON text (an array of rows).
	/// </summary>
	public class GenericTable<TKey, TElement> : TableBase where TElement : GenericElement<TKey>
	{
		/// <summary>
		/// The column that holds each row's key.
		/// </summary>
		public const string KeyColumn = "Index";

		public List<TElement> Elements { get; private set; } = new List<TElement>();

		/// <summary>
		/// The rows by their key (the Index column of a table read with FillDataWithTable).
		/// </summary>
		protected Dictionary<TKey, TElement> data = new Dictionary<TKey, TElement>();

		public void LoadFromData(string data)
		{
			Elements = JsonConvert.DeserializeObject<List<TElement>>(data) ?? new List<TElement>();
		}

		/// <summary>
		/// Reads every row of the game data's table: a TElement whose properties take the cells of
		/// their columns, kept under its Index cell.
		/// </summary>
		public void FillDataWithTable(Database.Table table)
		{
			Clear();
			FillDataWithTableImpl(table);
		}

		protected virtual void FillDataWithTableImpl(Database.Table table)
		{
			for (int i = 0; i < table.RowCount; ++i)
			{
				Database.Entry entry = new Database.Entry(table.Fields, table.Rows[i]);
				TElement element = entry.As<TElement>();
				if (element != null)
					Set(entry.GetValue<TKey>(KeyColumn), element);
			}
		}

		/// <summary>
		/// Keeps the row under that key, in place of the row held there before.
		/// </summary>
		protected void Set(TKey key, TElement element)
		{
			TElement old;
			if (data.TryGetValue(key, out old))
				Elements.Remove(old);
			data[key] = element;
			AddElement(element);
		}

		public override void AddElement(object element)
		{
			Elements.Add((TElement)element);
		}

		public override void Clear()
		{
			Elements.Clear();
			data.Clear();
		}
	}
}
