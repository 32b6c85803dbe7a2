namespace Game
{
	/// <summary>
	/// The kinds of chat; ServerType names the chat servers' rooms.
	/// </summary>
	public class ChatType
	{
		public enum ServerType
		{
			ArenaRoom
		}
	}
}
