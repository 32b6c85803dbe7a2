using System.Runtime.CompilerServices;
using Ixtarex.OnlinePlatform;

namespace Ixtarex.Engine
{
	/// <summary>
	/// Names the sender of a message either by an int peer or by an IChannel.
	/// </summary>
	public class RemoteSource
	{
		private int peer;

		private IChannel channel;

		public int Peer
		{
			get
			{
				return peer;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				peer = value;
			}
		}

		public IChannel Channel
		{
			get
			{
				return channel;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				channel = value;
			}
		}

		/// <summary>
		/// Internal constructors restrict creation to this assembly.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal RemoteSource(int peer)
		{
			this.peer = peer;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal RemoteSource(IChannel source)
		{
			this.channel = source;
		}

		/// <summary>
		/// The connection the call came on; null for a call that did not come over the network.
		/// </summary>
		public Connection Connection
		{
			get { return channel?.Connection; }
		}

		public Session Session
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}
	}
}
