namespace Ixtarex.Sequences
{
	/// <summary>
	/// Whether a port is wired, under the name the engine's blocks ask it by (Connection is not
	/// partial, so the member stands beside it).
	/// </summary>
	public static class ConnectionIsConnected
	{
		extension(Connection connection)
		{
			/// <summary>
			/// The port has at least one link (Connected).
			/// </summary>
			public bool IsConnected
			{
				get { return connection.Connected; }
			}
		}
	}
}
