using System.Collections.Generic;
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
	}

	/// <summary>
	/// One row of a CRM data table: its cells by column.
	/// </summary>
	public class CrmRow
	{
		public Dictionary<string, Dictionary<string, string>> cells = new Dictionary<string, Dictionary<string, string>>();
	}
}
