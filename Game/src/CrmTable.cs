using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using Newtonsoft.Json.Linq;

namespace Game
{
	/// <summary>
	/// A data table that the CRM sends in its game parameters: its rows by id, each row its cells
	/// by column, each cell its fields ("Value").
	/// </summary>
	public class CrmTable
	{
		public Dictionary<string, CrmRow> rows = new Dictionary<string, CrmRow>();

		/// <summary>
		/// The table a game parameter holds, or null when the parameter is not a table (no "rows").
		/// </summary>
		public static CrmTable FromParameter(JToken parameter)
		{
			JObject table = parameter as JObject;
			if (table == null || !(table["rows"] is JObject))
				return null;
			return table.ToObject<CrmTable>();
		}

		/// <summary>
		/// The tables that the game parameters hold, by table id (none without parameters).
		/// </summary>
		public static Dictionary<string, CrmTable> AllFrom(JObject parameters)
		{
			Dictionary<string, CrmTable> tables = new Dictionary<string, CrmTable>();
			if (parameters != null)
			{
				foreach (JProperty parameter in parameters.Properties())
				{
					CrmTable table = FromParameter(parameter.Value);
					if (table != null)
						tables[parameter.Name] = table;
				}
			}
			return tables;
		}

		/// <summary>
		/// The row read as a T: each public field of T takes the "Value" of the row's cell whose
		/// column is its name without the underscores, case aside (AUTO_CLAIM -> autoClaim); enums
		/// by name, dates in the invariant culture. Fields with no cell keep their defaults.
		/// </summary>
		public T GetContent<T>(CrmRow row) where T : new()
		{
			T content = new T();
			foreach (KeyValuePair<string, Dictionary<string, string>> cell in row.cells)
			{
				string value;
				if (cell.Value == null || !cell.Value.TryGetValue("Value", out value))
					continue;
				string name = cell.Key.Replace("_", "");
				FieldInfo field = typeof(T).GetField(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
				if (field == null)
					continue;
				Type type = field.FieldType;
				object converted;
				if (type.IsEnum)
					converted = Enum.Parse(type, value, true);
				else if (type == typeof(DateTime))
					converted = DateTime.Parse(value, CultureInfo.InvariantCulture);
				else
					converted = Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
				field.SetValue(content, converted);
			}
			return content;
		}
	}

	/// <summary>
	/// One row of a CRM data table: its cells by column.
	/// </summary>
	public class CrmRow
	{
		public Dictionary<string, Dictionary<string, string>> cells = new Dictionary<string, Dictionary<string, string>>();
	}
}
