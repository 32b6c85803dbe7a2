using System.Collections.Generic;

namespace Game
{
	/// <summary>
	/// The player's chat session: the chats it is in now and the players it muted.
	/// </summary>
	public static class ChatSession
	{
		static List<ChatConfig> currentChatConfigs = new List<ChatConfig>();

		/// <summary>
		/// The names of the players the player muted.
		/// </summary>
		public static List<string> PlayersMuted { get; set; } = new List<string>();

		/// <summary>
		/// The chats the player is in now.
		/// </summary>
		public static List<ChatConfig> CurrentChatConfigs
		{
			get { return currentChatConfigs; }
			set { currentChatConfigs = value ?? new List<ChatConfig>(); }
		}

		/// <summary>
		/// A copy of the chats the player is in now.
		/// </summary>
		public static List<ChatConfig> GetCurrentChatConfigs()
		{
			return new List<ChatConfig>(currentChatConfigs);
		}
	}
}
