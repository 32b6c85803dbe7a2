namespace Game
{
	/// <summary>
	/// A guild member's data as the member's tooltip is handed it: the player's id and alias, and the id of
	/// the guild the player is in.
	/// </summary>
	public class PlayerData
	{
		public string fedid;
		public string alias;
		public string clan_id;
	}
}
