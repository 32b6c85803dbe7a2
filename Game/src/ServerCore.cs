namespace Game
{
	/// <summary>
	/// Answers a request with a message: the message is handed on, and the answer comes back
	/// through the reply.
	/// </summary>
	public delegate void MessageSignal<T>(T message, System.Action<T> reply);

	/// <summary>
	/// The server's signals the game may ask; a signal nobody answers stays null.
	/// </summary>
	public class ServerCore
	{
		public static readonly ServerCore Instance = new ServerCore();

		/// <summary>
		/// Asks the server for the client checksum of a ticket mask.
		/// </summary>
		public MessageSignal<string> oasGetClientChecksumSignal;
	}
}
