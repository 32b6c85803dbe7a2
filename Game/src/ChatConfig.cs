namespace Game
{
	/// <summary>
	/// One chat the player is in: the kind of its server room and the room's name.
	/// </summary>
	public class ChatConfig
	{
		public ChatType.ServerType id;
		public string name;
	}
}
