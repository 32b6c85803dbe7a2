namespace Ixtarex.OnlinePlatform
{
	/// <summary>
	/// The values of a chat room's "status" as the chat service sends them.
	/// </summary>
	public static class ChatRoom_Status
	{
		public const string Enabled = "enabled";
		public const string Kicked = "kicked";
		public const string Muted = "muted";
	}
}
