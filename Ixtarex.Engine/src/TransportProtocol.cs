namespace Ixtarex.Engine
{
	/// <summary>
	/// The transport under a socket: a TCP stream or an ENet (UDP) peer.
	/// </summary>
	public enum TransportProtocol
	{
		Tcp,
		Udp,
	}
}
