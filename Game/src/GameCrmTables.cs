using Newtonsoft.Json.Linq;

namespace Game
{
	/// <summary>
	/// The game's tables that the CRM sends among its game parameters: each under the name of its
	/// row type, an array of rows, each found by its "Id".
	/// </summary>
	public class GameCrmTables
	{
		readonly JObject parameters;

		public GameCrmTables(JObject parameters)
		{
			this.parameters = parameters;
		}

		/// <summary>
		/// The row of that id of the table of T; false when the CRM sent no such row.
		/// </summary>
		public bool TryGetRow<T>(string id, out T row) where T : class
		{
			row = null;
			JArray rows = parameters?[typeof(T).Name] as JArray;
			if (rows == null)
				return false;
			foreach (JToken token in rows)
			{
				if ((string)token["Id"] == id)
				{
					row = token.ToObject<T>();
					return true;
				}
			}
			return false;
		}

		public bool TryGetGameCrmShopTable(string id, out CrmShopTable row)
		{
			return TryGetRow(id, out row);
		}

		public bool TryGetGameCrmShopTable(string id, out IShopIAPTable row)
		{
			CrmShopTable shopRow;
			bool found = TryGetRow(id, out shopRow);
			row = shopRow;
			return found;
		}
	}
}
