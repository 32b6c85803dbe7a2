using System;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
	/// <summary>Defines a remote call. All calls with arguments that are not value types (structs) must be
	/// annotated with an input/output attribute. Only one attribute can be used for function.</summary>
	public class RemoteAttribute : Attribute
	{
		bool reliable;
		Permission caller;
		Permission callee;
    readonly bool guaranteed;

		/// <summary>Default: true. If the call is reliable or not.</summary>
		public bool Reliable { [MethodImpl(MethodImplOptions.NoInlining)] private set { reliable = value; } [MethodImpl(MethodImplOptions.NoInlining)] get { return reliable; } }
		/// <summary>Default: All. Allowed callers. Only needed for client specific methods (e.g. setting up client objects).</summary>
		public Permission Caller { [MethodImpl(MethodImplOptions.NoInlining)] private set { caller = value; } [MethodImpl(MethodImplOptions.NoInlining)] get { return caller; } }
		/// <summary>Default: All. Allowed callees. Only needed for server specific methods.</summary>
		public Permission Callee { [MethodImpl(MethodImplOptions.NoInlining)] private set { callee = value; } [MethodImpl(MethodImplOptions.NoInlining)] get { return callee; } }

    /// <summary>Get if the call uses the Guaranteed flag</summary>
    public bool Guaranteed { [MethodImpl(MethodImplOptions.NoInlining)] get { return guaranteed; } }

    /// <summary>
    /// Client is 1, Server is 2 and Any is 3, so test a side with a bitwise AND. Any never equals
    /// Client or Server.
    /// </summary>
    [Flags]
    public enum Permission
		{
			Client = 1,
			Server = 2,
			Any = Client | Server,
			/// <summary>Either side, as Any (the default the properties name).</summary>
			All = Any,
			/// <summary>Every peer: the same as Any.</summary>
			Everyone = Any,
			/// <summary>The server alone: the same as Server.</summary>
			ServerOnly = Server,
			/// <summary>The object's owning client: the same as Client.</summary>
			OwnerOnly = Client,
			/// <summary>The server and the owning client: the same as Any.</summary>
			ServerAndOwner = Any,
			/// <summary>The object's owning client: the same as Client.</summary>
			Owner = Client,
			/// <summary>The clients' copies of the object: the same as Client.</summary>
			Proxies = Client,
			/// <summary>A client's side (the object's authority, its owner, the local or calling player,
			/// its team, the call's originator or target): the same as Client.</summary>
			CLIENT = Client,
			Authority = Client,
			OWNER = Client,
			Self = Client,
			Local = Client,
			LOCAL_ONLY = Client,
			Player = Client,
			Target = Client,
			FromClient = Client,
			originator = Client,
			team = Client,
			/// <summary>The server's side (the master, the federation server): the same as Server.</summary>
			SERVER = Server,
			Master = Server,
			FED = Server,
			FromServer = Server,
			SERVER_ONLY = Server,
			ServerAuthoritative = Server,
			/// <summary>Either side (any user, both, everyone): the same as Any.</summary>
			BOTH = Any,
			AnyUser = Any,
			Auth = Any,
			everyone = Any,
			/// <summary>Any client: the same as Client.</summary>
			AnyClient = Client,
		}

		/// <summary>Sets the remote permissions of the annotated method</summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
    public RemoteAttribute(Permission caller = Permission.Any, Permission callee = Permission.Any, bool reliable = true, bool guaranteed = false)
		{
			this.Reliable = reliable;
			this.Caller = caller;
			this.Callee = callee;
      this.guaranteed = guaranteed;
    }

		/// <summary>Sets the remote permissions by their other names: the allowed callers
		/// (callPermission) and callees (functionPermission); the call is reliable.</summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public RemoteAttribute(Permission callPermission, Permission functionPermission)
			: this(callPermission, functionPermission, true, false)
		{
		}

		/// <summary>True when the call's argument values are watched on the sending side.</summary>
		public bool WatchValues { [MethodImpl(MethodImplOptions.NoInlining)] get; }
		/// <summary>True when a client's call is watched too, not the server's alone.</summary>
		public bool WatchClient { [MethodImpl(MethodImplOptions.NoInlining)] get; }

		/// <summary>Sets the remote permissions of a watched call: whether its values are watched
		/// (watchValues) and whether a client's call is (watchClient).</summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public RemoteAttribute(Permission caller, Permission callee, bool watchValues, bool watchClient, bool reliable = true)
			: this(caller, callee, reliable, false)
		{
			WatchValues = watchValues;
			WatchClient = watchClient;
		}
	}
}
