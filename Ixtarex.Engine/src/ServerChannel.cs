namespace Ixtarex.Engine
{
	/// <summary>
	/// The server, as the source a client's call is sent to.
	/// </summary>
	public class ServerChannel : RemoteSource
	{
		public static readonly ServerChannel Instance = new ServerChannel();

		private ServerChannel()
			: base(0)
		{
		}
	}
}
