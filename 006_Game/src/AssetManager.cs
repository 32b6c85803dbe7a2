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
	}
}
