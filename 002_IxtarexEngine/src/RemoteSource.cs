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
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public IChannel Channel
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		/// <summary>
		/// Internal constructors restrict creation to this assembly.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal RemoteSource(int peer)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal RemoteSource(IChannel source)
		{
		}

		public Session Session
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}
	}
}
