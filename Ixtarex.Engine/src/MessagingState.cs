namespace Ixtarex.Engine
{
	/// <summary>
	/// Where a messaging client stands with its server.
	/// </summary>
	public enum MessagingState
	{
		Disconnected,
		Connecting,
		Connected,
	}
}
