namespace UserInterface.Bridges.Chat
{
	/// <summary>
	/// The chat tab a message belongs to (ChatBridge.ChatMessageHandler); the chat's items default to General.
	/// </summary>
	public enum ChatTab
	{
		General,
	}
}
