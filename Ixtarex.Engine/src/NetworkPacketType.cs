namespace Ixtarex.Engine
{
	/// <summary>
	/// What a NetworkPacket carries; SynchronizationComponent dispatches on it.
	/// </summary>
	public enum NetworkPacketType
	{
		Synchronization,
		RPC,
		SimpleServerMessage,
		Custom,
	}
}
