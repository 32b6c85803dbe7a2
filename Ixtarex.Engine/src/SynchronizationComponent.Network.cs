using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using Ixtarex.Templates;
using Ixtarex.Util;

namespace Ixtarex.Engine
{
	/// <summary>
	/// What the synchronization component sends and receives. Remote calls travel in RPC packets
	/// (a count, then each call as the bytes of a RemoteRequest with the id of its request, 0 for
	/// none). The server sends each open connection a Synchronization packet whenever its objects
	/// changed: the objects the
	/// connection has not seen (network id, parent, name, template and place), the [Sync] members whose
	/// serialized value differs from what the connection was last sent, and the objects gone.
	/// An object is synchronized when one of its components has [Sync] members, or as
	/// AllowSynchronization says, unless it or a parent holds an UnsynchronizableComponent.
	/// </summary>
	public partial class SynchronizationComponent
	{
		int defaultInvokeTimeoutMS = Ixtarex.Engine.Connection.DefaultControlRequestTimeoutMS;
		ServerComponent hookedServer;
		ClientComponent hookedClient;

		/// <summary>
		/// Network ids of the synchronized objects, from 1.
		/// </summary>
		int nextNetworkId;

		/// <summary>
		/// What a connection was sent: the objects it has and the last bytes of each member.
		/// </summary>
		class ConnectionState
		{
			public readonly HashSet<int> Created = new HashSet<int>();
			public readonly Dictionary<Tuple<int, int, int>, byte[]> Sent = new Dictionary<Tuple<int, int, int>, byte[]>();
		}

		readonly Dictionary<Connection, ConnectionState> connectionStates = new Dictionary<Connection, ConnectionState>();

		/// <summary>
		/// The objects AllowSynchronization allowed (true) or kept out (false).
		/// </summary>
		readonly Dictionary<GameObject, bool> synchronizationAllowed = new Dictionary<GameObject, bool>();

		/// <summary>
		/// The objects a client made as the server's (not the ones of its own it took for them).
		/// </summary>
		readonly HashSet<GameObject> objectsMadeBySynchronization = new HashSet<GameObject>();

		/// <summary>
		/// Whether the object was made here after the server's object.
		/// </summary>
		internal bool IsMadeBySynchronization(GameObject gameObject)
		{
			return objectsMadeBySynchronization.Contains(gameObject);
		}

		/// <summary>
		/// The network id of a synchronized object (0: none).
		/// </summary>
		internal int NetworkIdOf(GameObject gameObject)
		{
			int id;
			return gameObject != null && byGameObject.TryGetValue(gameObject, out id) ? id : 0;
		}

		/// <summary>
		/// The synchronized object of that network id (null: none).
		/// </summary>
		internal GameObject GameObjectOf(int networkId)
		{
			GameObject gameObject;
			return byId.TryGetValue(networkId, out gameObject) ? gameObject : null;
		}

		internal int DefaultInvokeTimeout
		{
			get { return defaultInvokeTimeoutMS; }
		}

		/// <summary>
		/// The [Sync] fields and properties of a component type that can be read and set, by name.
		/// </summary>
		static SyncInfo GetSyncInfo(Type type)
		{
			return componentsSyncInfo.GetOrAdd(type, componentType =>
			{
				var members = new List<SyncMemberInfo>();
				const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
				for (var t = componentType; t != null && t != typeof(Component); t = t.BaseType)
				{
					foreach (var property in t.GetProperties(flags))
					{
						var attribute = property.GetCustomAttribute<SyncAttribute>();
						if (attribute != null && property.GetMethod != null && property.SetMethod != null && property.GetIndexParameters().Length == 0)
							members.Add(new SyncMemberInfo(FieldOrPropertyInfo.GetFieldOrPropertyFrom(property), attribute));
					}
					foreach (var field in t.GetFields(flags))
					{
						var attribute = field.GetCustomAttribute<SyncAttribute>();
						if (attribute != null)
							members.Add(new SyncMemberInfo(FieldOrPropertyInfo.GetFieldOrPropertyFrom(field), attribute));
					}
				}
				return new SyncInfo(componentType, members.OrderBy(m => m.Member.Name, StringComparer.Ordinal).ToList());
			});
		}

		static bool IsNetworkComponent(Component component)
		{
			return component is SynchronizationComponent || component is ServerComponent || component is ClientComponent;
		}

		bool IsSynchronized(GameObject gameObject)
		{
			if (gameObject.ParentsAndSelf.Any(node => node.Components.Any(c => c is UnsynchronizableComponent)))
				return false;
			if (gameObject.Components.Any(IsNetworkComponent))
				return false;
			bool allowed;
			if (synchronizationAllowed.TryGetValue(gameObject, out allowed))
				return allowed;
			return gameObject.Components.Any(c => GetSyncInfo(c.GetType()).Members.Count > 0);
		}

		/// <summary>
		/// The world's server and client, followed as they join or leave the world.
		/// </summary>
		void HookNetwork()
		{
			var server = World.Server;
			if (server != hookedServer)
			{
				if (hookedServer != null)
				{
					hookedServer.ConnectionOpened -= Server_ConnectionOpened;
					hookedServer.ConnectionClosed -= Server_ConnectionClosed;
					hookedServer.DataReceived -= DataReceived;
				}
				hookedServer = server;
				if (server != null)
				{
					server.ConnectionOpened += Server_ConnectionOpened;
					server.ConnectionClosed += Server_ConnectionClosed;
					server.DataReceived += DataReceived;
					foreach (var connection in server.Connections.Where(c => c.IsConnected))
						Server_ConnectionOpened(server, connection);
				}
			}
			var client = World.Client;
			if (client != hookedClient)
			{
				if (hookedClient != null)
				{
					hookedClient.LinkReady -= Client_LinkReady;
					hookedClient.Disconnected -= Client_Disconnected;
					hookedClient.DataReceived -= DataReceived;
				}
				hookedClient = client;
				if (client != null)
				{
					client.LinkReady += Client_LinkReady;
					client.Disconnected += Client_Disconnected;
					client.DataReceived += DataReceived;
					if (client.IsConnected)
						Client_LinkReady(client, client.CurrentClientLink);
				}
			}
		}

		void Unhook()
		{
			var world = World;
			hookedServer = null;
			hookedClient = null;
			if (world != null && world.Server != null)
			{
				world.Server.ConnectionOpened -= Server_ConnectionOpened;
				world.Server.ConnectionClosed -= Server_ConnectionClosed;
				world.Server.DataReceived -= DataReceived;
			}
			if (world != null && world.Client != null)
			{
				world.Client.LinkReady -= Client_LinkReady;
				world.Client.Disconnected -= Client_Disconnected;
				world.Client.DataReceived -= DataReceived;
			}
		}

		/// <summary>
		/// An open connection is synchronized, and remote calls go.
		/// </summary>
		void Server_ConnectionOpened(object sender, Connection connection)
		{
			syncSettings[connection] = new SynchronizationSettings();
			connectionStates[connection] = new ConnectionState();
			RemoteCallsEnabled = true;
		}

		void ProcessPacket(Connection.DataReceivedEventArgs args)
		{
			var packet = NetworkPacket.Read(new BitStream.BitStreamContext(World), args.Data);
			switch (packet.PacketType)
			{
				case NetworkPacketType.RPC:
					ReadRPCs(args, packet);
					break;
				case NetworkPacketType.Synchronization:
					ProcessSynchronizationMessage(args, packet);
					break;
				case NetworkPacketType.SimpleServerMessage:
					ProcessSimpleServerMessage(args, packet);
					break;
				default:
					ProcessCustomMessage(args, packet);
					break;
			}
		}

		#region Remote calls
		/// <summary>
		/// Sends a call whose result is awaited, to the source (null: the server, from a client, else
		/// every connection); answers the id its response will carry.
		/// </summary>
		internal uint SendRequest(RPC rpc, RemoteRequestContext request, RemoteSource source = null)
		{
			uint id = nextRequestId++;
			Requests[id] = request;
			rpcToSend.Add(new QueuedRPC(rpc, source, id));
			return id;
		}

		internal void ForgetRequest(uint id)
		{
			Requests.Remove(id);
		}

		/// <summary>
		/// The connections a call goes to: the server's, from a client; from the server, the
		/// connection it answers, else every synchronized one.
		/// </summary>
		IEnumerable<Connection> Destinations(QueuedRPC call)
		{
			if (IsClient)
			{
				var connection = World.Client.CurrentClientLink?.Connection;
				return connection != null && connection.IsConnected ? new[] { connection } : Enumerable.Empty<Connection>();
			}
			if (call.Source?.Connection != null)
				return new[] { call.Source.Connection };
			return syncSettings.Keys.Where(c => c.IsConnected).ToList();
		}

		void SendQueuedRPCs()
		{
			if (rpcToSend.Count == 0)
				return;
			var calls = rpcToSend.ToList();
			rpcToSend.Clear();
			var context = new BitStream.BitStreamContext(World);
			foreach (var byConnection in calls.SelectMany(call => Destinations(call).Select(connection => new { connection, call })).GroupBy(x => x.connection))
			{
				var packet = NetworkPacket.Create(context, NetworkPacketType.RPC);
				var list = byConnection.Select(x => x.call).ToList();
				packet.BitStream.Write(list.Count);
				foreach (var call in list)
				{
					var rpcStream = new BitStream(context);
					rpcStream.OpenStream();
					rpcStream.Write(call.RPC, typeof(RPC));
					packet.BitStream.Write(new RemoteRequest { RequestID = call.RequestId, PlayerID = call.RPC.PlayerID, PlayID = call.RPC.PlayID, Bytes = rpcStream.ToByteArray() });
				}
				byConnection.Key.Send(packet.ToArraySegment());
			}
		}

		void ReadRPCs(Connection.DataReceivedEventArgs args, NetworkPacket packet)
		{
			var stream = packet.BitStream;
			int count = stream.ReadInt();
			var source = new RemoteSource(args.Channel);
			for (int i = 0; i < count; i++)
			{
				var request = stream.Read<RemoteRequest>();
				uint requestId = request.RequestID;
				RPC rpc;
				try
				{
					rpc = new BitStream(request.Bytes, new BitStream.BitStreamContext(World)).Read<RPC>();
				}
				catch (RemoteAttributeMissingException e)
				{
					Respond(requestId, RemoteRequestContext.Response.ResponseCode.Failed, Ixtarex.Engine.Connection.ErrorText(e), source);
					return;
				}
				Run(rpc, requestId, source);
			}
		}

		/// <summary>
		/// Runs a call that came over the network. A method this side may not run, or that the
		/// other side may not call, is refused; the result of a request (or its failure) goes back.
		/// </summary>
		async void Run(RPC rpc, uint requestId, RemoteSource source)
		{
			try
			{
				var method = RPC.Method(rpc.MethodId);
				if (method.Method.Name == nameof(SendResponse) && method.Method.DeclaringType == typeof(SynchronizationComponent))
				{
					// A response is this component's own: it needs no target.
					rpc.Execute(this, source);
					return;
				}
				var here = IsServer ? RemoteAttribute.Permission.Server : RemoteAttribute.Permission.Client;
				var caller = IsServer ? RemoteAttribute.Permission.Client : RemoteAttribute.Permission.Server;
				if ((method.Attribute.Callee & here) == 0 || (method.Attribute.Caller & caller) == 0)
					throw new UnauthorizedRemoteCallerException("The " + caller + " may not call " + method.Name + " on the " + here + ".", method.Name);
				// A call for a component of the game's definition (each program holds its own, in a world of its own, at
				// the same path) runs on this program's.
				var component = rpc.UnresolvedComponent.Resolve() ?? rpc.UnresolvedComponent.Resolve(GameApplication.Instance.GameDefinitionWorld);
				if (component == null)
					throw new InvalidRemoteContextException("No component to call " + method.Name + " on.", method.Name);
				object result;
				isExecutingRPC = true;
				try
				{
					result = rpc.Execute(component, source);
				}
				finally
				{
					isExecutingRPC = false;
				}
				var task = result as Task;
				if (task != null)
				{
					await task;
					var resultProperty = task.GetType().GetProperty("Result");
					result = resultProperty != null && task.GetType().IsGenericType ? resultProperty.GetValue(task) : null;
				}
				if (requestId != 0)
					Respond(requestId, RemoteRequestContext.Response.ResponseCode.Success, result, source);
			}
			catch (Exception e)
			{
				Log.Error("Remote call failed: " + e.Message, exception: e);
				if (requestId != 0)
					Respond(requestId, RemoteRequestContext.Response.ResponseCode.Failed, Ixtarex.Engine.Connection.ErrorText(e), source);
			}
		}

		void Respond(uint requestId, RemoteRequestContext.Response.ResponseCode code, object value, RemoteSource source)
		{
			if (requestId == 0)
				return;
			var response = new RemoteRequestContext.Response(code, value, requestId);
			rpcToSend.Add(new QueuedRPC(new RPC(nameof(SynchronizationComponent) + "." + nameof(SendResponse), this, response), source));
		}
		#endregion

		#region Objects
		/// <summary>
		/// The synchronized objects of the world, parents before their children.
		/// </summary>
		List<GameObject> SynchronizedObjects()
		{
			var objects = World.Root.AllChildren.Where(IsSynchronized).ToList();
			foreach (var gameObject in objects)
			{
				if (!byGameObject.ContainsKey(gameObject))
				{
					int id = ++nextNetworkId;
					byGameObject[gameObject] = id;
					byId[id] = gameObject;
				}
			}
			foreach (var gone in byGameObject.Keys.Where(go => go.Destroyed || go.World != World).ToList())
			{
				byId.Remove(byGameObject[gone]);
				byGameObject.Remove(gone);
				synchronizationAllowed.Remove(gone);
			}
			return objects;
		}

		/// <summary>
		/// The template the object was made from; an object made by code, as it stands.
		/// </summary>
		static string TemplateText(GameObject gameObject)
		{
			using (var stream = new MemoryStream())
			{
				TemplateManager.Default.SaveTemplate(gameObject.Template ?? (TObject)TObject.From(gameObject), stream, "synchronized.template");
				return Encoding.UTF8.GetString(stream.ToArray());
			}
		}

		/// <summary>
		/// A member naming an object (or a component, by its object) goes as the object's network id
		/// (none when it is not synchronized); any other as its value.
		/// </summary>
		byte[] Serialize(BitStream.BitStreamContext context, SyncMemberInfo member, object value)
		{
			var type = member.Member.FieldOrPropertyType;
			int id;
			if (typeof(Component).IsAssignableFrom(type))
			{
				value = ((Component)value)?.GameObject;
				type = typeof(GameObject);
			}
			if (typeof(GameObject).IsAssignableFrom(type))
			{
				value = value != null && byGameObject.TryGetValue((GameObject)value, out id) ? (object)id : null;
				type = typeof(int);
			}
			var stream = new BitStream(context);
			stream.OpenStream();
			stream.WriteBool(value != null);
			if (value != null)
				stream.Write(value, type, member.Attribute.Bits ?? BitStream.undefinedBitSize);
			var bytes = stream.ToByteArray();
			var data = new byte[bytes.Length + sizeof(int)];
			BitConverter.GetBytes(stream.Length).CopyTo(data, 0);
			bytes.CopyTo(data, sizeof(int));
			return data;
		}

		/// <summary>
		/// Sends each synchronized connection what changed since it was last sent.
		/// </summary>
		void SynchronizeConnections()
		{
			if (connectionStates.Count == 0)
				return;
			var objects = SynchronizedObjects();
			var context = new BitStream.BitStreamContext(World);
			foreach (var entry in connectionStates.ToList())
			{
				var connection = entry.Key;
				var state = entry.Value;
				if (!connection.IsConnected)
					continue;
				var created = objects.Where(go => !state.Created.Contains(byGameObject[go])).ToList();
				var removed = state.Created.Where(id => !byId.ContainsKey(id)).ToList();
				var changes = new List<Tuple<int, List<Tuple<int, int, byte[]>>>>();
				foreach (var gameObject in objects)
				{
					int id = byGameObject[gameObject];
					var members = new List<Tuple<int, int, byte[]>>();
					var components = gameObject.Components.ToList();
					for (int c = 0; c < components.Count; c++)
					{
						var syncInfo = GetSyncInfo(components[c].GetType());
						for (int m = 0; m < syncInfo.Members.Count; m++)
						{
							var bytes = Serialize(context, syncInfo.Members[m], syncInfo.Members[m].Member.GetValue(components[c]));
							var key = Tuple.Create(id, c, m);
							byte[] sent;
							if (state.Sent.TryGetValue(key, out sent) && sent.SequenceEqual(bytes))
								continue;
							state.Sent[key] = bytes;
							members.Add(Tuple.Create(c, m, bytes));
						}
					}
					if (members.Count > 0)
						changes.Add(Tuple.Create(id, members));
				}
				if (created.Count == 0 && removed.Count == 0 && changes.Count == 0)
					continue;

				var packet = NetworkPacket.Create(context, NetworkPacketType.Synchronization);
				var stream = packet.BitStream;
				stream.Write(created.Count);
				foreach (var gameObject in created)
				{
					int parentId;
					stream.Write(byGameObject[gameObject]);
					stream.Write(gameObject.Parent != null && byGameObject.TryGetValue(gameObject.Parent, out parentId) ? parentId : -1);
					stream.Write(gameObject.Parent != null ? gameObject.Parent.Path : string.Empty);
					stream.Write(gameObject.Name ?? string.Empty);
					stream.Write(TemplateText(gameObject));
					stream.Write(gameObject.LocalPosition);
					state.Created.Add(byGameObject[gameObject]);
				}
				stream.Write(changes.Count);
				foreach (var change in changes)
				{
					stream.Write(change.Item1);
					stream.Write(change.Item2.Count);
					foreach (var member in change.Item2)
					{
						stream.Write(member.Item1);
						stream.Write(member.Item2);
						stream.Write(member.Item3, typeof(byte[]));
					}
				}
				stream.Write(removed.Count);
				foreach (var id in removed)
				{
					stream.Write(id);
					state.Created.Remove(id);
				}
				connection.Send(packet.ToArraySegment());
			}
		}

		/// <summary>
		/// Makes the objects the server made (or takes the one of that name its parent already
		/// made), sets the members that changed, and destroys the objects gone.
		/// </summary>
		void ReadSynchronization(Connection.DataReceivedEventArgs e, NetworkPacket message)
		{
			var stream = message.BitStream;
			var context = new BitStream.BitStreamContext(World);
			int createdCount = stream.ReadInt();
			for (int i = 0; i < createdCount; i++)
			{
				int id = stream.ReadInt();
				int parentId = stream.ReadInt();
				string parentPath = stream.Read<string>();
				string name = stream.Read<string>();
				string template = stream.Read<string>();
				Vector3 position = stream.Read<Vector3>();
				GameObject parent;
				if (parentId < 0 || !byId.TryGetValue(parentId, out parent))
					parent = parentPath == World.Root.Path ? World.Root : World.Root.Find(parentPath.Substring(parentPath.IndexOf('/') + 1));
				if (parent == null)
					continue;
				var gameObject = parent.Children.FirstOrDefault(child => child.Name == name && !byGameObject.ContainsKey(child));
				if (gameObject == null)
				{
					using (var templateStream = new MemoryStream(Encoding.UTF8.GetBytes(template)))
						gameObject = World.Instantiate(World.ReadTemplate(templateStream, "synchronized.template"), parent);
					gameObject.LocalPosition = position;
					objectsMadeBySynchronization.Add(gameObject);
				}
				byId[id] = gameObject;
				byGameObject[gameObject] = id;
				Log.Info("Synchronization: " + gameObject.Path + " made as the server's object " + id);
			}
			int changedCount = stream.ReadInt();
			for (int i = 0; i < changedCount; i++)
			{
				int id = stream.ReadInt();
				int memberCount = stream.ReadInt();
				GameObject gameObject;
				byId.TryGetValue(id, out gameObject);
				var components = gameObject != null ? gameObject.Components.ToList() : new List<Component>();
				for (int m = 0; m < memberCount; m++)
				{
					int componentIndex = stream.ReadInt();
					int memberIndex = stream.ReadInt();
					var bytes = stream.Read<byte[]>();
					if (componentIndex >= components.Count)
						continue;
					var syncInfo = GetSyncInfo(components[componentIndex].GetType());
					if (memberIndex >= syncInfo.Members.Count)
						continue;
					var member = syncInfo.Members[memberIndex];
					var valueStream = new BitStream(context, BitStream.AccessMode.Read);
					int bits = BitConverter.ToInt32(bytes, 0);
					var body = bytes.Skip(sizeof(int)).ToArray();
					valueStream.OpenStream(body, body.Length, bits - body.Length * 8, BitStream.AccessMode.Read);
					bool isComponent = typeof(Component).IsAssignableFrom(member.Member.FieldOrPropertyType);
					bool isObject = isComponent || typeof(GameObject).IsAssignableFrom(member.Member.FieldOrPropertyType);
					object value = valueStream.ReadBool() ? valueStream.Read(isObject ? typeof(int) : member.Member.FieldOrPropertyType, member.Attribute.Bits ?? BitStream.undefinedBitSize) : null;
					GameObject named;
					if (isObject)
						value = value != null && byId.TryGetValue((int)value, out named) ? named : null;
					if (isComponent)
						value = ((GameObject)value)?.Components.FirstOrDefault(member.Member.FieldOrPropertyType.IsInstanceOfType);
					// A value sent as none is a value type's default.
					if (value == null && member.Member.FieldOrPropertyType.IsValueType)
						value = Activator.CreateInstance(member.Member.FieldOrPropertyType);
					member.Member.SetValue(components[componentIndex], value);
				}
			}
			int removedCount = stream.ReadInt();
			for (int i = 0; i < removedCount; i++)
			{
				int id = stream.ReadInt();
				GameObject gameObject;
				if (byId.TryGetValue(id, out gameObject))
				{
					byId.Remove(id);
					byGameObject.Remove(gameObject);
					objectsMadeBySynchronization.Remove(gameObject);
					gameObject.Destroy();
				}
			}
			OnSynchronized();
		}
		#endregion
	}
}
