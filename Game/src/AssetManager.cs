namespace Game
{
	/// <summary>
	/// The game's local data stores.
	/// </summary>
	public class AssetManager
	{
		public static readonly AssetManager Instance = new AssetManager();

		/// <summary>
		/// The customer care tickets of this device still to be sent to the portal.
		/// </summary>
		public readonly CustomerCareSyncTicketDatabase customerCareSyncTicketDatabase = new CustomerCareSyncTicketDatabase();

		/// <summary>
		/// The QuestionMarks row of that id (a hint list); null when the table has none.
		/// </summary>
		public QuestionMarkData GetQuestionMarkScriptData(string id)
		{
			QuestionMarkData data = null;
			if (GameDatabase.Instance != null && GameDatabase.Instance.QuestionMarks != null && id != null)
				GameDatabase.Instance.QuestionMarks.TryGetValue(id, out data);
			return data;
		}
	}
}
