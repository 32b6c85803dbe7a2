namespace Game
{
	/// <summary>
	/// A key/value entry at the end of the load-level container the game server sends: the key
	/// (e.g. "DEV_ID", "BST_TMR") and, for DEV_ID, the cookie read after it.
	/// </summary>
	public class DevConfiguration
	{
		public string devID;

		public string valueID;
	}
}
