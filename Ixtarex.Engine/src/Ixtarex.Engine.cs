/*
 * Connects a native server library to the engine's worlds. StartServer hands the native side two
 * callbacks; each client's first message arrives as JSON, is parsed, and is matched to a world
 * registered with RegisterSlotInfo. The client is then added to that world's server on the world's
 * own context. Room info that comes with the message is stored and later read by GetRoomUser.
 * slotInfos and roomInfos are static and shared across threads, and each is guarded by a lock on
 * itself.
 */
namespace Ixtarex.Engine
{
  using Ixtarex.Collections;
  using static Ixtarex.Engine.Math;
  using Ixtarex.OnlinePlatform;
  using Ixtarex.Util;
  using Newtonsoft.Json;
  using Newtonsoft.Json.Linq;
  using System;
  using System.Collections.Generic;
  using System.IO.Compression;
  using System.Runtime.CompilerServices;
  using System.Runtime.InteropServices;

  public class ServerManager
  {
    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "ServerManager_private_StartServer")]
    [MethodImpl(MethodImplOptions.NoInlining)]
    extern private static int ServerManager_private_StartServer(string path, ServerManager.OnAnubisMessageReceivedFunction onAnubisMessageReceived, ServerManager.OnConnectionClosedFunction onConnectionClosed, int localPort, [MarshalAs(UnmanagedType.U1)] bool tunneling);
    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "ServerManager_private_Shutdown")]
    [MethodImpl(MethodImplOptions.NoInlining)]
    extern private static void ServerManager_private_Shutdown();
    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "ServerManager_IsLocalServer")]
    [MethodImpl(MethodImplOptions.NoInlining)]
    [return: MarshalAs(UnmanagedType.U1)]
    extern private static bool ServerManager_IsLocalServer();

    public const int DefaultLocalPort = 51737;

    /// <summary>
    /// The order of entries matters: a client that names no slot is given the first one.
    /// </summary>
    static List<ServerManager.SlotInfo> slotInfos;
    /// <summary>
    /// Keyed by room id; a room with a null id is stored under the empty string.
    /// </summary>
    static Dictionary<string, Ixtarex.OnlinePlatform.Room> roomInfos;

    [MethodImpl(MethodImplOptions.NoInlining)]
    static ServerManager()
    {
      slotInfos = new List<ServerManager.SlotInfo>();
      roomInfos = new Dictionary<string, Ixtarex.OnlinePlatform.Room>();
      // The callbacks are kept in static fields so the delegates handed to native code stay
      // referenced, and cannot be collected, while the server may still call them.
      OnConnectionClosedDelegate = OnConnectionClosed;
      OnAnubisMessageReceivedDelegate = OnAnubisMessageReceived;
    }

    public static event System.EventHandler ServerStarted
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      add
      {
        serverStarted += value;
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      remove
      {
        serverStarted -= value;
      }
    }

    public static event System.EventHandler ServerStopped
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      add
      {
        serverStopped += value;
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      remove
      {
        serverStopped -= value;
      }
    }

    public delegate void OnAnubisMessageReceivedFunction([MarshalAs(UnmanagedType.LPStr)] string clientData, int socket);

    public delegate void OnConnectionClosedFunction();

    private static System.EventHandler serverStarted;

    private static System.EventHandler serverStopped;

    [MonoTouch.MonoPInvokeCallback(typeof(ServerManager.OnConnectionClosedFunction))]
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static void OnConnectionClosed()
    {
      // The sender is null because the event is static. This native callback is the only place
      // that raises serverStopped.
      serverStopped?.Invoke(null, System.EventArgs.Empty);
    }

    [MonoTouch.MonoPInvokeCallback(typeof(ServerManager.OnAnubisMessageReceivedFunction))]
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static void OnAnubisMessageReceived(string message, int socket)
    {
      // The first message of a client names it; the socket it came on is the client's.
      OnClientConnected(Newtonsoft.Json.Linq.JObject.Parse(message), socket);
    }

    private static ServerManager.OnConnectionClosedFunction OnConnectionClosedDelegate;

    private static ServerManager.OnAnubisMessageReceivedFunction OnAnubisMessageReceivedDelegate;

    [MethodImpl(MethodImplOptions.NoInlining)]
    private static void OnClientConnected(Newtonsoft.Json.Linq.JObject clientData, int socket)
    {
      OnClientConnected(clientData, new TcpNativeSocket(socket));
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void OnClientConnected(Newtonsoft.Json.Linq.JObject clientData, ITcpSocket socket)
    {
      // The client joins the world of the slot it names (the one registered first when it names
      // none), in that world's own update. The room it joined with (its users as it knew them) is
      // that slot's room.
      string slot = (string)clientData["slot"];
      World world;
      lock (slotInfos)
      {
        // With a null slot the predicate is true for every entry, so the first registered entry
        // wins. For example, with slots "a" then "b", a client naming "b" gets index 1 and a
        // client naming nothing gets index 0. An empty list gives -1.
        var found = slotInfos.FindIndex(info => slot == null || info.Slot == slot);
        world = found < 0 ? null : slotInfos[found].World;
        // Room info is stored only when a slot was found. A message without a "room" object leaves
        // the slot's earlier RoomId in place.
        if (found >= 0 && clientData["room"] is Newtonsoft.Json.Linq.JObject roomInfo)
        {
          OnRoomInfo(roomInfo);
          // SlotInfo is a struct, so the indexer returns a copy. The changed copy must be written
          // back, or the new RoomId is lost.
          var info = slotInfos[found];
          info.RoomId = (string)roomInfo["id"];
          slotInfos[found] = info;
        }
      }
      // The world is read under the lock but checked after it. A slot with no world, or a world
      // that has no server, gets its socket closed.
      if (world == null || world.Server == null)
      {
        Ixtarex.Log.Warning("No server world for slot " + slot + ": the client is refused.");
        socket.Close();
        return;
      }
      var fedId = new Ixtarex.OnlinePlatform.Credential((string)clientData["fedId"]);
      var credential = new Ixtarex.OnlinePlatform.Credential((string)clientData["credential"]);
      // AddClient runs later on the world's synchronization context. world.Server is checked again
      // at that point with ?., and if the server is null then, the client is silently dropped.
      world.Context.Post(state => world.Server?.AddClient(fedId, credential, socket), null);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void OnRoomInfo(Newtonsoft.Json.Linq.JObject roomInfo)
    {
      var room = new Ixtarex.OnlinePlatform.Room(roomInfo);
      lock (roomInfos)
        roomInfos[room.Id ?? string.Empty] = room;
    }

    /// <summary>
    /// The user of that federation id in the room of the world's slot, as its room info last gave it
    /// (null when the room or the user is not known).
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static Ixtarex.OnlinePlatform.RoomUser GetRoomUser(World world, Ixtarex.OnlinePlatform.Credential fedId)
    {
      Ixtarex.OnlinePlatform.Room room = null;
      lock (slotInfos)
      {
        // Locks are taken in the order slotInfos, then roomInfos, both here and in
        // OnClientConnected through OnRoomInfo. Keep that order whenever both are needed.
        var found = slotInfos.FindIndex(info => info.World == world);
        lock (roomInfos)
          if (found >= 0 && slotInfos[found].RoomId != null)
            roomInfos.TryGetValue(slotInfos[found].RoomId, out room);
      }
      // Users are matched with FedId.Equals against the credential given.
      return room?.Members.Find(user => user.FedId.Equals(fedId));
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void RemoveSlotInfo(World world)
    {
      lock (slotInfos)
        slotInfos.RemoveAll(info => info.World == world);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void RegisterSlotInfo(string slotId, World world)
    {
      lock (slotInfos)
      {
        // Removing the world's old entry first keeps at most one entry per world. Re-registering
        // moves the world to the end of the list and clears its RoomId, which can change which
        // slot is the default.
        slotInfos.RemoveAll(info => info.World == world);
        slotInfos.Add(new SlotInfo(slotId, world, null));
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void StartServer()
    {
      // Listens for clients on the port (or the unix socket) the program was started with.
      if (Port > 0)
        return;
      var arguments = GameApplication.Instance?.Args;
      // With no application arguments, the path is null, the port is DefaultLocalPort and
      // tunneling is off. Whatever the native side returns becomes Port.
      int port = ServerManager_private_StartServer(arguments?.UnixDomainSocketPath, OnAnubisMessageReceivedDelegate, OnConnectionClosedDelegate,
        arguments?.Port ?? DefaultLocalPort, arguments != null && arguments.Tunneling);
      // A negative result throws before Port or the world subscription is set, so a later call can
      // try again.
      if (port < 0)
        throw new ConnectionException("The server could not listen on port " + (arguments?.Port ?? DefaultLocalPort) + ".");
      Port = port;
      // Subscribing only after a successful start ties it to a running server. From then on, a
      // world removed from the application also loses its slot entry.
      GameApplication.Instance.Worlds.ItemRemoved += WorldRemovedDelegate;
      serverStarted?.Invoke(null, System.EventArgs.Empty);
    }

    /// <summary>
    /// The delegate is a single static instance so that private_Shutdown can unsubscribe exactly
    /// the handler added in StartServer.
    /// </summary>
    private static readonly Ixtarex.Collections.IndexedListItemDelegate<World> WorldRemovedDelegate =
      e => Instance_WorldRemoved(GameApplication.Instance, new Ixtarex.Util.ItemEventArgs<World>(e.Item));

    /// <summary>
    /// The port the server listens on; 0 when it does not (or listens on a unix socket).
    /// </summary>
    public static int Port { get; private set; }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private static void Instance_WorldRemoved(object sender, Ixtarex.Util.ItemEventArgs<World> e)
    {
      RemoveSlotInfo(e.Item);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void StopServer()
    {
      private_Shutdown();
    }

    public static bool LocalServer
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return ServerManager_IsLocalServer(); }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void private_Shutdown()
    {
      // Port is 0 before a start and after a shutdown, so a repeated shutdown does nothing. Port
      // is cleared before the native call.
      if (Port == 0)
        return;
      GameApplication.Instance.Worlds.ItemRemoved -= WorldRemovedDelegate;
      Port = 0;
      ServerManager_private_Shutdown();
    }

    /// <summary>
    /// Entries are copied by value, so any change must be stored back into slotInfos.
    /// </summary>
    private struct SlotInfo
    {
      private string slot;

      private World world;

      private string roomId;

      [MethodImpl(MethodImplOptions.NoInlining)]
      public SlotInfo(string slot, World world, string roomId)
      {
        this.slot = slot;
        this.world = world;
        this.roomId = roomId;
      }

      public string Slot
      {
        get
        {
          return slot;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
          slot = value;
        }
      }

      public World World
      {
        get
        {
          return world;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
          world = value;
        }
      }

      public string RoomId
      {
        get
        {
          return roomId;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
          roomId = value;
        }
      }
    }
  }
}
