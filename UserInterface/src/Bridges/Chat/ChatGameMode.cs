namespace UserInterface.Bridges.Chat
{
	/// <summary>
	/// The game mode the chat is shown in (ChatBridge.ChatGameMode); no caller names a value yet.
	/// </summary>
	public enum ChatGameMode
	{
	}
}
