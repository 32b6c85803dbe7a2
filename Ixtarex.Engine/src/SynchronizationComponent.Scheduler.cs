using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
	public partial class SynchronizationComponent
	{
		private CallConnection connection;

		/// <summary>
		/// Where the remote calls of the world's components leave: its scheduler puts them on this
		/// component's send lists.
		/// </summary>
		internal CallConnection Connection
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return connection ?? (connection = new CallConnection(this)); }
		}

		private CallNetwork network;

		/// <summary>
		/// The channels the world's remote calls go over.
		/// </summary>
		internal CallNetwork Network
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return network ?? (network = new CallNetwork(this)); }
		}

		internal class CallNetwork
		{
			private readonly SynchronizationComponent manager;

			public CallNetwork(SynchronizationComponent manager)
			{
				this.manager = manager;
			}

			/// <summary>
			/// The server's channel (ServerChannel.Instance) while the world's client is connected
			/// to a server; a server's own connections to its clients are not channels to a server.
			/// </summary>
			public ICollection<RemoteSource> Channels
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					var client = manager.World?.Client;
					return client != null && client.IsConnected ? new RemoteSource[] { ServerChannel.Instance } : new RemoteSource[0];
				}
			}
		}

		internal class CallConnection
		{
			public CallConnection(SynchronizationComponent manager)
			{
				Scheduler = new CallScheduler(manager);
			}

			public CallScheduler Scheduler { get; private set; }
		}

		/// <summary>
		/// Send takes the calls that go out as they are; Async the requests whose answer comes back.
		/// </summary>
		internal class CallScheduler
		{
			public CallScheduler(SynchronizationComponent manager)
			{
				Send = new SendCalls(manager);
				Async = new AsyncCalls(manager);
			}

			public SendCalls Send { get; private set; }

			public AsyncCalls Async { get; private set; }
		}

		internal class SendCalls
		{
			private readonly SynchronizationComponent manager;

			public SendCalls(SynchronizationComponent manager)
			{
				this.manager = manager;
			}

			/// <summary>
			/// The call leaves with the next packet: to the server (ServerChannel.Instance), else
			/// to the source (null: every connection).
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			public void Add(RPC rpc, RemoteSource source, bool guaranteed = false)
			{
				rpc.SetGuaranteed(guaranteed);
				manager.SendRPC(rpc, source is ServerChannel ? null : source);
			}

			/// <summary>
			/// The call waits until remote calls are enabled, then leaves as Add's do.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			public void AddToQueue(RPC rpc, RemoteSource source)
			{
				manager.QueueRPC(rpc, source);
			}
		}

		internal class AsyncCalls
		{
			private readonly SynchronizationComponent manager;

			public AsyncCalls(SynchronizationComponent manager)
			{
				this.manager = manager;
			}

			/// <summary>
			/// How the answers of the requests sent next are taken; the mode is kept and handed back
			/// for the requests to carry.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			public SendRequests StoreDefault(SendRequests mode)
			{
				Default = mode;
				return mode;
			}

			public SendRequests Default { get; private set; }

			/// <summary>
			/// The request leaves with the next packet; its answer goes to the request's context.
			/// Gives the request's id.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			public int AddToSend(SyncAsyncRequestReply request, RemoteSource source)
			{
				return (int)manager.SendRequest(request, request.Request, source);
			}
		}
	}
}
