using System;
using Ixtarex.Util;

namespace Ixtarex.Engine
{
	/// <summary>
	/// One socket of a Connection, named by its id; Channel is the implementation.
	/// </summary>
	public interface IChannel
	{
		uint Id { get; }
		TransportProtocol TransportProtocol { get; }
		ISocket Socket { get; }
		Connection Connection { get; }

		event ItemEventHandler<ArraySegment<byte>> DataReceived;
		event EventHandler Disconnected;
	}
}
