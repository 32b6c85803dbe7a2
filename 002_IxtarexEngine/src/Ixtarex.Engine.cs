namespace Ixtarex.Engine
{
  using Ixtarex.Collections;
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
    /// <summary>
    /// "__Internal" binds to native code linked into the app itself, as iOS requires. The tunneling
    /// bool crosses as a single byte, so the native side must take a one-byte boolean there.
    /// </summary>
    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "ServerManager_private_StartServer")]
    [MethodImpl(MethodImplOptions.NoInlining)]
    extern private static int ServerManager_private_StartServer(string path, ServerManager.OnAnubisMessageReceivedFunction onAnubisMessageReceived, ServerManager.OnConnectionClosedFunction onConnectionClosed, int localPort, [MarshalAs(UnmanagedType.U1)] bool tunneling);
    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "ServerManager_private_Shutdown")]
    [MethodImpl(MethodImplOptions.NoInlining)]
    extern private static void ServerManager_private_Shutdown();
    /// <summary>
    /// The result is read as one byte; without U1 the default marshalling expects a four-byte BOOL.
    /// </summary>
    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "ServerManager_IsLocalServer")]
    [MethodImpl(MethodImplOptions.NoInlining)]
    [return: MarshalAs(UnmanagedType.U1)]
    extern private static bool ServerManager_IsLocalServer();

    public const int DefaultLocalPort = 51737;

    static List<ServerManager.SlotInfo> slotInfos;
    static Dictionary<string, Ixtarex.OnlinePlatform.Room> roomInfos;

    [MethodImpl(MethodImplOptions.NoInlining)]
    static ServerManager()
    {
    }

    public static event System.EventHandler ServerStarted
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      add
      {
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      remove
      {
      }
    }

    public static event System.EventHandler ServerStopped
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      add
      {
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      remove
      {
      }
    }

    /// <summary>
    /// clientData arrives from native code as a narrow char pointer and is copied into a managed
    /// string for the call.
    /// </summary>
    public delegate void OnAnubisMessageReceivedFunction([MarshalAs(UnmanagedType.LPStr)] string clientData, int socket);

    public delegate void OnConnectionClosedFunction();

    private static System.EventHandler serverStarted;

    private static System.EventHandler serverStopped;

    /// <summary>
    /// On iOS ahead-of-time builds, a static method handed to native code as a function pointer
    /// needs this attribute, or the callback cannot be invoked.
    /// </summary>
    [MonoTouch.MonoPInvokeCallback(typeof(ServerManager.OnConnectionClosedFunction))]
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static void OnConnectionClosed()
    {
    }

    [MonoTouch.MonoPInvokeCallback(typeof(ServerManager.OnAnubisMessageReceivedFunction))]
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static void OnAnubisMessageReceived(string message, int socket)
    {
    }

    /// <summary>
    /// Native code keeps only a function pointer. The delegate given to the server must stay
    /// referenced while callbacks can still arrive, or the garbage collector may free it.
    /// </summary>
    private static ServerManager.OnConnectionClosedFunction OnConnectionClosedDelegate;

    private static ServerManager.OnAnubisMessageReceivedFunction OnAnubidMessageReceivedDelegate;

    [MethodImpl(MethodImplOptions.NoInlining)]
    private static void OnClientConnected(Newtonsoft.Json.Linq.JObject clientData, int socket)
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void OnClientConnected(Newtonsoft.Json.Linq.JObject clientData, ITcpSocket socket)
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void OnRoomInfo(Newtonsoft.Json.Linq.JObject roomInfo)
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void RemoveSlotInfo(World world)
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void RegisterSlotInfo(string slotId, World world)
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void StartServer()
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private static void Instance_WorldRemoved(object sender, Ixtarex.Util.ItemEventArgs<World> e)
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void StopServer()
    {
    }

    public static bool LocalServer
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void private_Shutdown()
    {
    }

    /// <summary>
    /// SlotInfo is a struct, so reading one out of slotInfos yields a copy, and changes must be
    /// stored back into the list.
    /// </summary>
    private struct SlotInfo
    {
      private string slot;

      private World world;

      private string roomId;

      [MethodImpl(MethodImplOptions.NoInlining)]
      public SlotInfo(string slot, World world, string roomId)
      {
        // A struct constructor must assign every field before returning, so a new field needs an
        // assignment here.
        this.slot = slot;
        this.world = world;
        this.roomId = roomId;
      }

      public string Slot
      {
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
        }
      }

      public World World
      {
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
        }
      }

      public string RoomId
      {
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
        }
      }
    }
  }
}
