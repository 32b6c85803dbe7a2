/*
 * Wraps a native ENet host in a managed object that can act as a server or as a client, and
 * exposes connecting, sending, per-peer timeouts and a small state machine. Construction builds
 * the native host and registers the object in a static id map. Native code calls the three static
 * callbacks with that id; they look the socket up and forward to instance handlers, which update
 * State and raise Connected, Disconnected and PacketReceived. A host must be started with
 * StartServer, or with StartClient followed by Connect, before Update does anything. Close shuts
 * the host down without destroying the native object, while Dispose removes the id mapping and may
 * destroy it.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;
using Ixtarex.Templates;
using MonoTouch;

namespace Ixtarex.Engine
{
    /// <summary>
    /// Each instance owns one native handle in self and one id in instancesIdMap, and both must
    /// stay paired for callbacks to reach the right object.
    /// </summary>
    public class EnetSocket : IDisposable, INativeReference
    {
        const int ThreadedSocketSleepTime = 10;

        CancellationTokenSource updateSocketCancellationSource;

        /// <summary>
        /// Native-facing callback shape, which identifies the socket by its int instance id instead
        /// of by an object reference.
        /// </summary>
        public delegate void OnConnectionFunction(int instance, int peerId);
        /// <summary>
        /// Native-facing packet callback; data points at dataLength native bytes and is converted
        /// to a managed copy before any handler sees it.
        /// </summary>
        public delegate void OnPacketReceivedFunction(int instance, int peerId, uint channelId, IntPtr data, int dataLength, int roundTripTime);
        /// <summary>
        /// Managed event shape; data is always a fresh array copied from native memory, so handlers
        /// may keep it.
        /// </summary>
        public delegate void DataReceivedFunction(object sender, int peerId, uint channelId, ArraySegment<byte> data, int roundTripTime);

        public enum PacketType
        {
            /// <summary>
            /// Passed to EnetSocket_SendPacket as its underlying int value, so the numeric values
            /// must match what the native side expects.
            /// </summary>
            Reliable = 0,
            Unreliable
        }

        public enum PeerId
        {
            /// <summary>
            /// All (-1) is the broadcast target for SendPacket, and Server (0) is a peer id value.
            /// </summary>
            All = -1,
            Server = 0
        }

        public enum StateType
        {
            NotStarted,            // Socket was not constructed yet
            Server,                // Server
            ClientInitialized,     // Client has been started
            ClientConnecting,      // Connection requested
            ClientConnected        // Connection established
        }

        /// <summary>
        /// Key of this socket in instancesIdMap; it is set by ConstructNative and used by Dispose2
        /// to unregister.
        /// </summary>
        int instanceId;
        /// <summary>
        /// Changed only through the State setter, except for this initial value, so every later
        /// change raises StateChange.
        /// </summary>
        StateType state = StateType.NotStarted;
        public event Action<EnetSocket> ThreadedChanged;
        bool threaded = false;
        /// <summary>
        /// Write-only; every assignment raises ThreadedChanged, even when the value is unchanged,
        /// while the constructor sets the field directly and raises nothing.
        /// </summary>
        public bool Threaded
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                threaded = value;
                OnThreadedChanged();
            }
        }

        #region Native Interfaces
        /// <summary>
        /// "__Internal" binds to symbols linked into the app binary itself, as statically linked
        /// native code on Xamarin.iOS requires; every import takes the native handle as its first
        /// argument.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "EnetSocket_Destruct")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void EnetSocket_Destruct(IntPtr self);

        /// <summary>
        /// Hands the native host the three callbacks as function pointers, together with the
        /// instance id it passes back to them.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "EnetSocket_Construct")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern IntPtr EnetSocket_Construct(int instance, OnConnectionFunction OnConnected, OnConnectionFunction OnDisconnected, OnPacketReceivedFunction OnPacketReceived);

        /// <summary>
        /// U1 reads the native return value as a one-byte bool, while default bool marshalling
        /// would read a four-byte value.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "EnetSocket_StartServer_private")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        [return :MarshalAs(UnmanagedType.U1)]
        static extern bool EnetSocket_StartServer_private(IntPtr self, uint connections, int listenPort, uint channelLimit);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "EnetSocket_StartClient_private")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        [return :MarshalAs(UnmanagedType.U1)]
        static extern bool EnetSocket_StartClient_private(IntPtr self, uint serverCount, uint channelCount);

        /// <summary>
        /// Returns the new peer id, or a negative value when the request fails; Connect relies on
        /// that sign.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "EnetSocket_Connect_private")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern int EnetSocket_Connect_private(IntPtr self, string ip, int port, uint channelCount);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "EnetSocket_Disconnect")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        [return : MarshalAs(UnmanagedType.U1)]
        static extern bool EnetSocket_Disconnect(IntPtr self, int peerId);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "EnetSocket_Shutdown")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        [return : MarshalAs(UnmanagedType.U1)]
        static extern bool EnetSocket_Shutdown(IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "EnetSocket_Disconnect0")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        [return: MarshalAs(UnmanagedType.U1)]
        static extern bool EnetSocket_Disconnect0(IntPtr self);

        /// <summary>
        /// Takes a raw pointer and a length rather than an array, so the caller must keep the bytes
        /// pinned during the call.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "EnetSocket_SendPacket")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        [return :MarshalAs(UnmanagedType.U1)]
        static extern bool EnetSocket_SendPacket(IntPtr self, IntPtr data, int dataLength, int peerId, uint channelId, PacketType type);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "EnetSocket_FlushHost")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void EnetSocket_FlushHost(IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "EnetSocket_ProcessEvent_private")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        [return: MarshalAs(UnmanagedType.U1)]
        static extern bool EnetSocket_ProcessEvent_private(IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "EnetSocket_Update_private")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void EnetSocket_Update_private(IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "EnetSocket_GetPort")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern int EnetSocket_GetPort(IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "EnetSocket_GetConnectedPeers")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern int EnetSocket_GetConnectedPeers(IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "EnetSocket_IsPeerConnected")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        [return :MarshalAs(UnmanagedType.U1)]
        static extern bool EnetSocket_IsPeerConnected(IntPtr self, int peerId);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "EnetSocket_GetTimeoutLimit")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern int EnetSocket_GetTimeoutLimit(IntPtr self, int peerId);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "EnetSocket_SetTimeoutLimit")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void EnetSocket_SetTimeoutLimit(IntPtr self, int peerId, int timeoutLimit);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "EnetSocket_GetTimeoutMinimum")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern int EnetSocket_GetTimeoutMinimum(IntPtr self, int peerId);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "EnetSocket_SetTimeoutMinimum")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void EnetSocket_SetTimeoutMinimum(IntPtr self, int peerId, int timeoutMinimum);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "EnetSocket_GetTimeoutMaximum")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern int EnetSocket_GetTimeoutMaximum(IntPtr self, int peerId);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "EnetSocket_SetTimeoutMaximum")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void EnetSocket_SetTimeoutMaximum(IntPtr self, int peerId, int timeoutMaximum);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "EnetSocket_SetPingInterval")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void EnetSocket_SetPingInterval(IntPtr self, int peerId, int pingInterval);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "EnetSocket_ConfigureThrottle")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void EnetSocket_ConfigureThrottle(IntPtr self, int peerId, uint interval, uint acceleration, uint deceleration);
        #endregion

        #region Class members

        /// <summary>
        /// Static state shared by all sockets: the next id to hand out and the id-to-socket map
        /// that the native callbacks resolve through.
        /// </summary>
        private static int nextInstanceId = 1;
        private static Dictionary<int, EnetSocket> instancesIdMap = new Dictionary<int, EnetSocket>();
        private static Dictionary<long, byte[]> packetBuffers = new Dictionary<long, byte[]>();

        // These delegates are used to marshall function pointers to the native library
        private static OnConnectionFunction OnConnectedDelegate = new OnConnectionFunction(OnConnected);
        /// <summary>
        /// The three delegates live in static fields, which keep them reachable for the whole
        /// process, so the GC cannot collect them while the native side holds their function
        /// pointers.
        /// </summary>
        private static OnConnectionFunction OnDisconnectedDelegate = new OnConnectionFunction(OnDisconnected);
        private static OnPacketReceivedFunction OnPacketReceivedDelegate = new OnPacketReceivedFunction(OnPacketReceived);

        [TemplateIgnore(true)]
        private IntPtr self;
        [TemplateIgnore(true)]
        IntPtr INativeReference.Self
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return self; }
        }

        /// <summary>
        /// Raised by Dispose2 after SocketDisposing and before the references are removed.
        /// </summary>
        protected event Action Disposing;

        /// <summary>
        /// Passed to RemoveReferences in Dispose2; ConstructNative always sets it to true.
        /// </summary>
        private bool autoDestroy;
        bool disposed;

        #endregion

        #region Constructors

        /// <summary>
        /// Builds the native host through the virtual ConstructNative with the current
        /// nextInstanceId; State stays NotStarted until StartServer or StartClient succeeds.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public EnetSocket(bool threaded = false)
        {
            this.threaded = threaded;
            if (threaded)
                SocketDisposing += EnetSocket_Disposing;
            ConstructNative(nextInstanceId, OnConnectedDelegate, OnDisconnectedDelegate, OnPacketReceivedDelegate);
        }

        #endregion

        #region Methods

        [MethodImpl(MethodImplOptions.NoInlining)]
        void EnetSocket_ThreadedChanged(EnetSocket socket)
        {
        }

        /// <summary>
        /// Services the host: every pending connection, disconnection and packet is handed on
        /// through the events, then what was queued is sent.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Update()
        {
            // This also covers the time after Close, which resets state, and after CloseHandle,
            // which zeroes self, so a stray Update then does nothing.
            if (self == IntPtr.Zero || state == StateType.NotStarted)
                return;
            Update_private();
            FlushHost();
        }

        /// <summary>
        /// Listens on the port (0: a free one, which Port then tells) for at most connections
        /// clients.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool StartServer(int port, uint connections = Connection.MaxEnetConnections, uint channelLimit = 2)
        {
            // On failure State is left unchanged and no StateChange is raised.
            if (!EnetSocket_StartServer_private(self, connections, port, channelLimit))
                return false;
            State = StateType.Server;
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool StartClient(uint serverCount = 1, uint channelCount = 2)
        {
            // Success only initializes the client; no server is contacted until Connect.
            if (!EnetSocket_StartClient_private(self, serverCount, channelCount))
                return false;
            State = StateType.ClientInitialized;
            return true;
        }

        /// <summary>
        /// Asks the server at ip and port for a connection; answers the peer id the server goes
        /// by, or -1. Connected is raised once the server accepted.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int Connect(string ip, int port, uint channelCount = 2)
        {
            int peerId = EnetSocket_Connect_private(self, ip, port, channelCount);
            // Only a non-negative id moves the state to ClientConnecting. For example, a result of
            // -1 leaves ClientInitialized and raises no StateChange.
            if (peerId >= 0)
                State = StateType.ClientConnecting;
            return peerId;
        }

        /// <summary>
        /// Queues a packet for a peer (PeerId.All: every peer) on a managed channel.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public unsafe bool SendPacket(ArraySegment<byte> data, int peerId, uint channelId, PacketType type)
        {
            // Pins the whole backing array for the duration of the native call only. For example,
            // Offset 4 and Count 10 send ten bytes starting at element 4; for an empty array,
            // fixed yields a null pointer.
            fixed (byte* bytes = data.Array)
            {
                return EnetSocket_SendPacket(self, (IntPtr)(bytes + data.Offset), data.Count, peerId, channelId, type);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Disconnect(int peerId)
        {
            // State is not touched here; it changes only when the native side later calls
            // OnDisconnected.
            return EnetSocket_Disconnect(self, peerId);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsPeerConnected(int peerId)
        {
            return EnetSocket_IsPeerConnected(self, peerId);
        }

#pragma warning disable 67
		public event EventHandler<int> Connected = null;
		public event EventHandler<int> Disconnected = null;
        public event Action SocketDisposing = null;
#pragma warning restore 67

        public event Action<EnetSocket> StateChange;
        public event DataReceivedFunction PacketReceived;
        public StateType State
        {
            get { return state; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                // Raises StateChange on every assignment, including one that repeats the current
                // value.
                state = value;
                OnStateChange();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnStateChange()
        {
            // Handlers run synchronously on whichever thread assigned State, which may be the
            // thread that is inside a native callback.
            if (StateChange != null)
                StateChange(this);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnThreadedChanged()
        {
            if (ThreadedChanged != null)
                ThreadedChanged(this);
        }

        // Inform if the socket is started as client, whether initialized, connecting or connected
        public bool IsClientStarted
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (state == StateType.ClientInitialized || state == StateType.ClientConnecting || state == StateType.ClientConnected); }
        }

        // Inform if the socket is started as client
        public bool IsClient
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return IsClientStarted; }
        }

        // Inform if the socket is started as server
        public bool IsServer
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (state == StateType.Server); }
        }

        // Inform if the socket has been started as client and has a connection available
        public bool IsConnected
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (state == StateType.ClientConnected); }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void EnetSocket_Disposing()
        {
        }

        /// <summary>
        /// Tells every peer the host goes, and stops it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Close()
        {
            if (self == IntPtr.Zero || state == StateType.NotStarted)
                return;
            // The result of Shutdown is ignored: State becomes NotStarted whatever it returns, so
            // Update returns early from then on, but the native handle stays allocated until
            // Dispose.
            EnetSocket_Shutdown(self);
            State = StateType.NotStarted;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void OnConnected(int peerId)
        {
            // Only a pending client is promoted. On a server each new peer leaves State as Server
            // and only raises Connected with that peer's id.
            if (state == StateType.ClientConnecting)
                State = StateType.ClientConnected;
            Connected?.Invoke(this, peerId);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void OnDisconnected(int peerId)
        {
            // A drop while still connecting also returns to ClientInitialized, so a refused or
            // failed attempt ends in a state from which Connect can be called again; a server's
            // state is never changed here.
            if (state == StateType.ClientConnected || state == StateType.ClientConnecting)
                State = StateType.ClientInitialized;
            Disconnected?.Invoke(this, peerId);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void OnPacketReceived(int peerId, uint channelId, ArraySegment<byte> data, int roundTripTime)
        {
            // The ArraySegment built by the static callback always has offset 0 and spans the
            // whole copied array.
            if (PacketReceived != null)
                PacketReceived(this, peerId, channelId, data, roundTripTime);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static void UnassignInstanceId(int instanceId)
        {
            // Every access to the shared map takes the same lock, because registration, lookup and
            // removal can come from different sockets and threads.
            lock (instancesIdMap)
                instancesIdMap.Remove(instanceId);
        }

        static EnetSocket Instance(int instance)
        {
            lock (instancesIdMap)
            {
                EnetSocket socket;
                // An unknown id yields null, so the static callbacks silently drop events for
                // sockets that were disposed or never registered.
                return instancesIdMap.TryGetValue(instance, out socket) ? socket : null;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
		[MonoTouch.MonoPInvokeCallback(typeof(OnConnectionFunction))]
        static void OnConnected(int instance, int peerId)
        {
            // Forwards to the instance overload of the same name; the ?. drops the event when the
            // id no longer maps to a socket.
            Instance(instance)?.OnConnected(peerId);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
		[MonoTouch.MonoPInvokeCallback(typeof(OnConnectionFunction))]
        static void OnDisconnected(int instance, int peerId)
        {
            Instance(instance)?.OnDisconnected(peerId);
        }

        /// <summary>
        /// Native callbacks under Xamarin.iOS ahead-of-time compilation must be static methods
        /// marked MonoPInvokeCallback. The native side passes back an int instance instead of an
        /// object reference.
        /// The native bytes live only during the call, so they are copied before they are handed on.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
		[MonoTouch.MonoPInvokeCallback(typeof(OnPacketReceivedFunction))]
        static void OnPacketReceived(int instance, int peerId, uint channelId, IntPtr data, int dataLength, int roundTripTime)
        {
            var socket = Instance(instance);
            if (socket == null)
                return;
            // A new array per packet; when dataLength is 0 the copy is skipped and handlers get an
            // empty segment. For example, dataLength 5 gives a 5-byte array and a segment with
            // offset 0 and count 5.
            var bytes = new byte[dataLength];
            if (dataLength > 0)
                Marshal.Copy(data, bytes, 0, dataLength);
            socket.OnPacketReceived(peerId, channelId, new ArraySegment<byte>(bytes), roundTripTime);
        }

        protected void InitSelf(IntPtr _self, bool autoDestroy = true)
        {
            // A zero handle from native construction throws here, so ConstructNative never
            // registers the id and the constructor fails.
            if (_self == IntPtr.Zero)
            {
                throw new ArgumentException("self");
            }
            self = _self;
            this.autoDestroy = autoDestroy;
            // Registers this object through AddReferences; Dispose2 balances it with
            // RemoveReferences.
            this.AddReferences();
        }

        void CloseHandle()
        {
            // Zeroing self afterwards makes Update, Close and Dispose2 return early on any later
            // call.
            EnetSocket_Destruct(self);
            self = IntPtr.Zero;
        }
        #region IDisposable

        void IDisposable.Dispose()
        {
            // Only disposal through the IDisposable interface also suppresses finalization; the
            // public Dispose does not.
            Dispose();
            GC.SuppressFinalize(this);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            // Always passes true; Dispose2 does not read the flag.
            Dispose2(true);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void Dispose2(bool disposing)
        {
            // A handle already zeroed by CloseHandle makes repeated disposal a no-op.
            if (self == IntPtr.Zero)
                return;
            // Unregistering first means that native callbacks arriving during teardown resolve to
            // null and are dropped.
            UnassignInstanceId(instanceId);
            SocketDisposing?.Invoke();
            // Disposing is raised before the references are removed, so its handlers still see a
            // live self.
            // The last reference of a socket that destroys itself destroys the native one.
            Disposing?.Invoke();
            if (this.RemoveReferences(autoDestroy))
                CloseHandle();
        }
        #endregion

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void ConstructNative(int instance, OnConnectionFunction OnConnected, OnConnectionFunction OnDisconnected, OnPacketReceivedFunction OnPacketReceived)
        {
            // The native host stores the id and the three delegates, and every later callback
            // carries that id back.
            var handle = EnetSocket_Construct(instance, OnConnected, OnDisconnected, OnPacketReceived);
            InitSelf(handle, true);
            // The native side calls back with this instance id, which names this socket.
            instanceId = instance;
            lock (instancesIdMap)
            {
                // Advances the shared counter past the id just used. For example, the constructor
                // passes 1, so the map gets [1] = this and nextInstanceId becomes 2; an override
                // passing 7 would move it to 8.
                nextInstanceId = System.Math.Max(nextInstanceId, instance + 1);
                instancesIdMap[instance] = this;
            }
        }

        #region Host operations

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void Update_private()
        {
			// Has no guard of its own; Update checks self and state before calling it.
			EnetSocket_Update_private(self);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void FlushHost()
        {
            // Sends whatever is queued without servicing incoming events; Update calls it after
            // Update_private so that packets queued by event handlers go out in the same pass.
            EnetSocket_FlushHost(self);
        }

        // Number of connected peers
        public int ConnectedPeers
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Read directly from the native host each time; nothing is cached on the managed
                // side.
                return EnetSocket_GetConnectedPeers(self);
            }
        }

        // Our port
        public int Port
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // After StartServer(0) this reports the port that was actually bound.
                return EnetSocket_GetPort(self);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetTimeoutLimit(int peerId, int timeoutLimit)
        {
            // The value is passed to the native host unchanged for the given peer; no range check
            // is made on the managed side.
            EnetSocket_SetTimeoutLimit(self, peerId, timeoutLimit);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetTimeoutMinimum(int peerId, int timeoutMinimum)
        {
            EnetSocket_SetTimeoutMinimum(self, peerId, timeoutMinimum);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetTimeoutMaximum(int peerId, int timeoutMaximum)
        {
            EnetSocket_SetTimeoutMaximum(self, peerId, timeoutMaximum);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetPingInterval(int peerId, int pingInterval)
        {
            EnetSocket_SetPingInterval(self, peerId, pingInterval);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ConfigureThrottle(int peerId, uint interval, uint acceleration, uint deceleration)
        {
            // All three throttle values go to the native host unchanged for the given peer.
            EnetSocket_ConfigureThrottle(self, peerId, interval, acceleration, deceleration);
        }
        #endregion

        #endregion
    }
}
