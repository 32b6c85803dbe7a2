/*
 * Runs the network side of a world. Each update it hooks the network and moves the remote calls
 * held in queuedRPC into rpcToSend, but only once RemoteCallsEnabled is set. On a server it also
 * synchronizes the connections, and each post-update sends the RPC packet through SendQueuedRPCs.
 * Incoming data goes to ProcessPacket, and a response to an awaited call is matched by id against
 * Requests and given to that request. The client link turns remote calls on; a client disconnect
 * turns them off, cancels every waiting request and destroys the objects the synchronization made.
 * OnCreate builds the dictionaries these paths read, so it has to run before any of them.
 */
namespace Ixtarex.Engine
{
	using System.Runtime.CompilerServices;
	using Ixtarex.Util;
	using Ixtarex.Templates;
	using Ixtarex.Collections;
	using ComponentModel = System.ComponentModel;
	using System;
	using System.Linq;
	using System.IO.Compression;
	using System.Collections;
    using System.Collections.Generic;
	using System.Collections.Concurrent;
	using System.Threading;
	using System.Threading.Tasks;
	using Diagnostics = System.Diagnostics;

	[KeepInHeadlessMode]
	[Component("Network/Synchronization")]
	public partial class SynchronizationComponent : Component, Ixtarex.Aspects.IFastAccess
	{
        public enum PacketType
        {
            Reliable,
            Unreliable
        }

        public enum Protocol
        {
            UDP,
            TCP,
            AUTO
        }
		/// <summary>
		/// Write-only from outside: the setter just stores the value in defaultInvokeTimeoutMS,
		/// taken as milliseconds by its name, with no range check, so zero or a negative value is
		/// kept as given.
		/// </summary>
		public int DefaultInvokeTimeoutMS
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { defaultInvokeTimeoutMS = value; }
		}  
       
		[MethodImpl(MethodImplOptions.NoInlining)]
		void DataReceived(object sender, Connection.DataReceivedEventArgs args)
		{
			// Adds nothing of its own: every packet a connection delivers goes to ProcessPacket
			// with the event arguments unchanged, so the handler fits a connection's DataReceived
			// event as it stands.
			ProcessPacket(args);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void ProcessSynchronizationMessage(Connection.DataReceivedEventArgs e, NetworkPacket message)
		{
			// Reading is done by ReadSynchronization, which gets both the connection's event
			// arguments and the already parsed packet.
			ReadSynchronization(e, message);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void ProcessObjectsCreatedBySynchronization(List<GameObject> recentObjects)
        {

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void BufferMessage(Connection.DataReceivedEventArgs args)
        {

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ProcessSimpleServerMessage(Connection.DataReceivedEventArgs e, NetworkPacket message)
        {

        }
       
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ProcessCustomMessage(Connection.DataReceivedEventArgs e, NetworkPacket message)
        {

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Server_ConnectionClosed(object sender, Connection connection)
        {
            // A closed connection loses both its synchronization settings and its state, so
            // nothing further is kept for it; for syncSettings, a Dictionary, removing a
            // connection it never held does nothing.
            syncSettings.Remove(connection);
            connectionStates.Remove(connection);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
		void SendRPCNetworkPacket()
        {
			// The actual sending is done by SendQueuedRPCs; OnPostUpdate and every round of
			// ForceSynchronization come through here.
			SendQueuedRPCs();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ClearNetworkPackets()
        {

        }

        private ClientComponent Client = null;
		private ServerComponent Server = null;
		private int frameCounter;
		private Connection previousConnection;
		private GameObject[] previousGameObjects = null;
		/// <summary>
		/// Packets are kept both by transport type and by channel, in rpcNetworkPacketByChannel;
		/// both fields start null.
		/// </summary>
		private NetworkPacket[] rpcNetworkPacketByTransportType = null;
		private Dictionary<IChannel, NetworkPacket> rpcNetworkPacketByChannel = null;

		/// <summary>
		/// Takes the request context, the exception met and the count of tries so far, and answers
		/// with a Task&lt;bool&gt;, so a handler can await something before it decides.
		/// </summary>
		public delegate Task<bool> DelRequestShouldContinue(RemoteRequestContext remote, Exception e, int numTries);
		DelRequestShouldContinue onRequestShouldContinue;

		public event DelRequestShouldContinue OnRequestShouldContinue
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

        protected ComponentGroup synchronizedComponentsGroup;

		/// <summary>
		/// Codes 0 to 4 in the order listed; ErrorFunction takes an error code as a plain int, so a
		/// value from here has to be cast.
		/// </summary>
		public enum Errors
		{
			FrameFailed,
			InvalidFrameId,
			UserIsBanned,
			PacketRejectedByServer,
			ChecksumError
		}

		/// <summary>
		/// NoError is -1 so that the real modules count from 0; GameSpecific sits at 1000, leaving
		/// the values from 3 to 999 unused by this enum.
		/// </summary>
		public enum ErrorModules
		{
			NoError = -1,
			Synchronization = 0,
			GamePortal = 1,
			Network = 2,
			GameSpecific = 1000,
		}

		/// <summary>
		/// module and errorCode are plain ints, so ErrorModules and Errors values are passed cast
		/// to int.
		/// </summary>
		public delegate void ErrorFunction(object sender, int module, int errorCode, string title, string message, string debugInfo, bool disconnect);
		ErrorFunction onError;
		
		public event ErrorFunction OnError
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

		Action<Exception> synchronizationException;
		
		public event Action<Exception> SynchronizationException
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

		Action synchronizationReady;
		
		public event Action SynchronizationReady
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

		Action synchronizationStarted;

		public event Action SynchronizationStarted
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
		/// Backing delegate of the Synchronized event; OnSynchronized invokes it.
		/// </summary>
		Action synchronized;
		
		public event Action Synchronized
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add
			{
				// Handlers are combined into the multicast delegate, so adding the same handler
				// twice makes it run twice per OnSynchronized.
				synchronized += value;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{
				// Removing takes off the last added instance of that handler; removing one never
				// added leaves the delegate as it was.
				synchronized -= value;
			}
		}

		EventHandler onInitialLoadingReplay;
		
		public event EventHandler OnInitialLoadingReplay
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

		bool preventMultipleSynchronizationPerFrame = false;
		
		public bool PreventMultipleSynchronizationPerFrame
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{

			}
		}

		bool sendRPCOncePerUpdate = false;

		public bool SendRPCOncePerUpdate
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{

			}
		}

		IRequestResponseHandler requestResponseHandler;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Register(IRequestResponseHandler handler)
		{

		}

		/// <summary>
		/// Readable from anywhere but set only inside the class.
		/// </summary>
		public IRequestResponseHandler RequestResponseHandler { get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }

		bool wasSynchronizeInFrame = false;

		bool enableNetworkProfiling = false;

		public bool EnableNetworkProfiling
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{

			}
		}

		[TemplateIgnore]
		internal Dictionary<int, object> CachedServerData;

		/// <summary>
		/// Starts at 1, keeping clear of 0, which QueuedRPC keeps as the RequestId of a call whose
		/// result is not awaited.
		/// </summary>
		uint nextRequestId = 1;
		Dictionary<uint, RemoteRequestContext> requests;

		/// <summary>
		/// Waiting requests by id: OnCreate sets an empty dictionary, SendResponse takes an entry
		/// out when its answer arrives, and Client_Disconnected cancels and clears them all.
		/// </summary>
		protected Dictionary<uint, RemoteRequestContext> Requests { get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }

		Queue<RPC> RPCToExecuteOnLoad;

		/// <summary>
		/// byId and byGameObject are the two directions of one id-to-object map;
		/// ClearSynchronizationCache empties both together so neither keeps an entry the other
		/// lacks.
		/// </summary>
		Dictionary<int, GameObject> byId;
		Dictionary<int, GameObject> byIdToSync;
		Dictionary<GameObject, int> byGameObject;
		Dictionary<int, GameObjectSyncInfo> gameObjectSyncInfos;
		SynchronizationFriendlyHashSet<GameObject> _inactiveObjects;

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RemoveObjectsToDelete()
        {

        }

		List<int> toDelete;
		SynchronizationFriendlyDictionary<int, GameObjectCreationSettings> objectsCreationSettings;
		List<GameObject> recentObjects;

		BitStream cachedSerializedValue = new BitStream();
		List<GameObject> onMapPersistents;
        
		private bool ProcessingCreationSettings;
        bool allowCreatingSynconizableObjectOnClient = false;
        public bool AllowCreatingSynconizableObjectOnClient
        {

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {

            }

        }

        protected LevelInfo levelPath;

        [SyncReliable(false, -1, SyncAttribute.DirtyAttributeMode.Manual)]
        protected virtual LevelInfo aLevelPath
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {

            }
        }

        /// <summary>
        /// Per-connection settings: created empty in OnCreate, and an entry is dropped when its
        /// connection closes.
        /// </summary>
        Dictionary<Connection, SynchronizationSettings> syncSettings;

        protected Dictionary<Connection, SynchronizationSettings> SyncSettings
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {

            }
        }

		[SyncReliable(false, -1, SyncAttribute.DirtyAttributeMode.Manual)]
		SynchronizationFriendlyDictionary<int, GameObjectCreationSettings> bObjectsCreationSettings
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{

			}
		}

		[SyncReliable(false, -1, SyncAttribute.DirtyAttributeMode.Manual)]
		SynchronizationFriendlyHashSet<GameObject> cInactiveObjects
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{

			}
		}

		private SynchronizationFriendlyHashSet<GameObject> inactiveObjects
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{

			}
		}

        protected LevelInfo LevelPath
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{

			}
		}

        SynchronizationFriendlyDictionary<int, GameObjectCreationSettings> ObjectsCreationSettings
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				
			}
		}

		int previousFrameId;

		/// <summary>
		/// The debugger shows a value as its LevelPath, a '#', then its Id.
		/// </summary>
		[Diagnostics.DebuggerDisplay("{LevelPath}#{Id}")]
		public struct LevelInfo
		{
			public string LevelPath;
			public string Id;

			[MethodImpl(MethodImplOptions.NoInlining)]
			public LevelInfo(string levelPath)
				: this()
			{
			}
		}

		[TemplateIgnore]
		public InitializationFrame InitFrame { get; private set; }

		[TemplateIgnore]
		public int NextId { get; private set; }	

		public enum SynchronizationState
		{
			OK = 0,
			Error = -1
		}

		[TemplateIgnore]
		public SynchronizationState State { get; private set; }

		InitializationFrame initFrame;
		/// <summary>
		/// Starts at -1, the value taken from ErrorModules.NoError.
		/// </summary>
		int nextId = (int)ErrorModules.NoError;
		SynchronizationState state;

		string synchronizationErrorTitle = "";

		[LocalizationString]
		public string SynchronizationErrorTitle
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{

			}
		}

		string synchronizationErrorMsg = "";

		[LocalizationString]
		public string SynchronizationErrorMsg
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{

			}
		}
		
		public enum SynchronizationMode
		{
			Continuous,
			Transactional
		}

        bool isExecutingRPC = false;

        [TemplateIgnore]
        public bool IsExecutingRPC
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {

            }
        }

		bool allowTimeStampSynchronization = false;

		[TemplateIgnore]
		public bool AllowTimeStampSynchronization
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{

			}
		}

        [TemplateIgnore]
        public bool IsSynchronizationOwner
        {

            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }

		public enum CommandFlowType
		{
			ServerControlled,
			ClientControlled,
			Free,
		}

		/// <summary>
		/// Defaults to ServerControlled until the setter is used.
		/// </summary>
		CommandFlowType commandFlow = CommandFlowType.ServerControlled;
		bool isServerSlave;

		[TemplateIgnore]
		public CommandFlowType CommandFlow
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{

			}
		}

		public bool IsServerSlave
		{

			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		/// <summary>
		/// Defaults to 10.
		/// </summary>
		int secondsDeviationAllowedForFrameValidation = 10;
		
		public bool Verbose
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{

			}
		}

		public int SecondsDeviationAllowedForFrameValidation
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{

			}
		}

		bool paused = false;

        [TemplateIgnore]
        public bool Paused
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {

            }
        }

        private bool isSynchronizationPaused = false;

		public bool IsSynchronizationPaused
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{

			}
		}

		bool synchronizationRequested = false;
		
		private bool SynchronizationRequested
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{

			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void RequestSynchronization()
		{

		}

		/// <summary>
		/// Defaults to Continuous.
		/// </summary>
		SynchronizationMode mode = SynchronizationMode.Continuous;

		public SynchronizationMode Mode
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				
			}
		}

		public bool IgnoreSynchronizationTest
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{

			}
		}

		public bool DirtyFlagCacheValidation
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{

			}
		}

		bool ignoreSynchronizationTest;

		public bool ControlsCommandFlow
		{

			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		public bool IsServer
		{

			// A world with a server counts as server even if it has a client too; with no World
			// the answer is false.
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return World != null && World.Server != null; }
		}

		public bool IsClient
		{

			// True only with a client and no server, so IsServer and IsClient are never both true;
			// with World null both are false.
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return World != null && World.Server == null && World.Client != null; }
		}

		/// <summary>
		/// The world is remote from the match: a client's, whose game runs on the server.
		/// </summary>
		public bool IsRemote
		{

			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return IsClient; }
		}

		public bool IsConnected
		{

			// A server answers from its server object and a client from its client; a world with
			// neither, or no world, is not connected. Example: World.Server null and World.Client
			// connected gives IsServer false and IsClient true, so the result is
			// World.Client.IsConnected.
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return IsServer ? World.Server.IsConnected : IsClient && World.Client.IsConnected; }
		}

        bool dirtyFlagCacheValidation;
        
		bool ShouldBufferMessage = false;
		/// <summary>
		/// Starts as an empty queue of connection event arguments, next to the ShouldBufferMessage
		/// flag, which is false.
		/// </summary>
		Queue<Connection.DataReceivedEventArgs> bufferedMessages = new Queue<Connection.DataReceivedEventArgs>();
		/// <summary>
		/// Tasks keyed by a request id, the same uint key type as Requests, starting empty.
		/// </summary>
		Dictionary<uint, Task> GuaranteedPendingRequests = new Dictionary<uint, Task>();

		/// <summary>
		/// Value type that carries a call with its source and, for an awaited call, the request id;
		/// copies made by List operations are independent.
		/// </summary>
		private struct QueuedRPC
		{
			private RPC rpc;
			private RemoteSource source;

            /// <summary>
            /// : this() gives every field, auto-property backing fields included, its default
            /// first, which lets the constructor assign the properties; RequestId stays 0 on this
            /// path.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
			public QueuedRPC(RPC rpc, RemoteSource source = null)
				: this()
			{
				// The call and source are stored in the private fields and in the properties
				// alike; only the properties can be read from outside the struct.
				this.rpc = rpc;
				this.source = source;
				RPC = rpc;
				Source = source;
			}

			/// <summary>
			/// A call whose result is awaited: requestId is the id of its request.
			/// </summary>
			public QueuedRPC(RPC rpc, RemoteSource source, uint requestId)
				: this(rpc, source)
			{
				RequestId = requestId;
			}

			public RPC RPC { get ; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
			public RemoteSource Source { get ; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
			/// <summary>
			/// Non-zero for a call whose result is awaited: the id of its request.
			/// </summary>
			public uint RequestId { get ; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
		}

		/// <summary>
		/// Calls held back while RemoteCallsEnabled is false; ProcessQueuedRPC moves them into
		/// rpcToSend once it is true.
		/// </summary>
		List<QueuedRPC> queuedRPC = new List<QueuedRPC>();

		protected CancellationTokenSource synchronizeCancellationToken;
		/// <summary>
		/// Static, so every SynchronizationComponent shares one entry per component Type; the
		/// ConcurrentDictionary lets several threads read and add entries without extra locking.
		/// </summary>
		static ConcurrentDictionary<Type, SyncInfo> componentsSyncInfo = new ConcurrentDictionary<Type,SyncInfo>();
		/// <summary>
		/// Also static and shared by all instances, keyed by Type like componentsSyncInfo.
		/// </summary>
		static ConcurrentDictionary<Type, SyncMemberInfo> enabledPropertyCache = new ConcurrentDictionary<Type, SyncMemberInfo>();
        /// <summary>
        /// Leads from an object raising PropertyChanged back to the component and the sync member
        /// it belongs to.
        /// </summary>
        Dictionary<ComponentModel.INotifyPropertyChanged, KeyValuePair<Component, SyncMemberInfo>> componentForProperty;

        /// <summary>
        /// Three levels: component, then property name, then connection, ending in one bool per
        /// connection, so the same property can be dirty for one connection and clean for another.
        /// </summary>
        Dictionary<Component, Dictionary<string, Dictionary<Connection, bool>>> dirtyAttributeCache;

        private static Dictionary<Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;

		/// <summary>
		/// Calls to this method are left out, argument evaluation included, unless ENABLE_PROFILER
		/// is defined in the calling code.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Diagnostics.Conditional("ENABLE_PROFILER")]
		public void PushEvent(string name)
		{

		}

		/// <summary>
		/// Same rule as PushEvent: without ENABLE_PROFILER the calls disappear, so the two always
		/// go together or not at all.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Diagnostics.Conditional("ENABLE_PROFILER")]
		public void PopEvent()
		{

		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[Diagnostics.Conditional("ENABLE_PROFILER")]
		public void EnableProfiling(BitStream stream, bool enable)
		{

		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void SyncToGameObject(int key, GameObject go, BitStream stream, SynchronizationSettings settings, bool reliable, CancellationToken ct)
		{

        }

		[MethodImpl(MethodImplOptions.NoInlining)]
		void SyncFromGameObject(int key, GameObject go, List<SynchronizationStreams> allStreams, CancellationToken ct)
		{

		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void WriteAndCacheValue(int? bits, object value, Type type, BitStream bufferStream)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void CacheValue(int? bits, object value, Type type)
		{
		}

		#region RPC Execution Queue
		[Remote(RemoteAttribute.Permission.Any)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		void ExecuteRPCOnLoad(RPC rpc, RemoteSource context = null)
		{

        }

		[Remote(RemoteAttribute.Permission.Any)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		void ExecuteRPCsOnLoad(List<RPC> rpcList, RemoteSource context = null)
		{
		}

		[Remote(RemoteAttribute.Permission.Any)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		void DummyRPC()
		{
		}
		#endregion


		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void AddAllComponentPropertiesToDirtyAttributeCache()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void RemoveAllComponentPropertiesToDirtyAttributeCache()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void AddComponentPropertiesToDirtyAttributeCache(SyncInfo syncInfo, Component component)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void RemoveComponentPropertiesFromDirtyAttributeCache(Component component)
		{
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
		void RegisterSyncByProperty(Component component, SyncMemberInfo syncMemberInfo)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void UnRegisterSyncByProperty(Component component, SyncMemberInfo info)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void SynchronizationComponent_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void SyncByProperty_PropertyChanged(Component sender, string propertyName)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void Component_PropertyChanged(Component sender, string propertyName)
		{
		}

		/// <summary>
		/// Sets the component property dirty in order to be synchronized.
		/// </summary>
		/// <param name="component"><see cref="Component" /> to which the property belongs.</param>
		/// <param name="propertyName">The property name.</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetComponentPropertyDirty(Component component, string propertyName)
		{
		}

		/// <summary>
		/// Sets the dirty state of the component property.
		/// </summary>
		/// <param name="component"><see cref="Component" /> to which the property belongs.</param>
		/// <param name="propertyName">The property name.</param>
		/// <param name="value">The new dirty state</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetComponentPropertyDirtyValue(Component component, string propertyName,bool value = true)
		{
		}

		/// <summary>
		/// Sets the component property dirty in order to be synchronized.
		/// </summary>
		/// <param name="connection"><see cref="Connection" /> Owner of the copy of the component.</param>
		/// <param name="component"><see cref="Component" /> to which the property belongs.</param>
		/// <param name="propertyName">The property name.</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetComponentPropertyDirty(Connection connection, Component component, string propertyName, bool value = true)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void RemoveConnectionFromDirtyAttributeCache(Connection connection)
		{
		}
        
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void ResetDirtyAttributeCacheForConnection(Connection connection)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void AddConnectionToDirtyAttributeCache(Connection connection)
		{
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnPropertyChanged(string propertyName)
        {

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void OnLevelPathChanged()
        {
            
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RemoveObjects(System.Collections.IList toRemove)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MoveObjects(System.Collections.IList toMove)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AddNewObjects(System.Collections.IList toAdd)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
		void ObjectsCreationSettings_CollectionChangedServer(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
		void ObjectsCreationSettings_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ProcessQueuedPackets()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void QueueRPC(RPC rpc, RemoteSource source = null)
		{
			// Kept until remote calls are enabled; ProcessQueuedRPC hands them on.
			queuedRPC.Add(new QueuedRPC(rpc, source));
		}

		/// <summary>
		/// Remote calls are sent once synchronization has started with RPC enabled.
		/// </summary>
		public bool RemoteCallsEnabled { get; private set; }

		/// <summary>
		/// RPCs waiting for the next SendRPCNetworkPacket; a null source means every connection (on
		/// the client: the server).
		/// </summary>
		List<QueuedRPC> rpcToSend = new List<QueuedRPC>();

		/// <summary>
		/// Goes straight into rpcToSend, with no RemoteCallsEnabled check, unlike QueueRPC, whose
		/// calls wait in queuedRPC.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void SendRPC(RPC rpc, RemoteSource source = null)
		{
			rpcToSend.Add(new QueuedRPC(rpc, source));
		}

		#region Request/Response
		[Remote(RemoteAttribute.Permission.Any)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void SendResponse(RemoteRequestContext.Response response, RemoteSource context = null)
		{
			// Runs on the side that asked: the request of the response's id gets its result.
			RemoteRequestContext request;
			// An unknown id, such as one already answered or cleared on disconnect, is ignored
			// without error.
			if (Requests.TryGetValue(response.Id, out request))
			{
				// Removed before SetResponse, so a second response with the same id finds nothing
				// and the entry is gone whatever SetResponse does.
				Requests.Remove(response.Id);
				request.SetResponse(response);
			}
        }
		#endregion

		[MethodImpl(MethodImplOptions.NoInlining)]
		public SynchronizationComponent()
		{
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void OnSynchronizationStarted()
        {

        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void OnSynchronizationReady()
        {

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void OnSynchronizationException(Exception e)
        {

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void OnSynchronized()
		{
			// The null-conditional call skips the invoke when nobody is subscribed, and reads the
			// delegate once, so it cannot turn null between the check and the call.
			synchronized?.Invoke();
        }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void OnConstantUpdate()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void OnPostUpdate()
		{
			// Each post-update sends whatever rpcToSend holds by then, including the calls
			// ProcessQueuedRPC released during OnUpdate.
			SendRPCNetworkPacket();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ProcessQueuedRPC()
		{
			// While remote calls are off the queued calls stay where they are, so nothing queued
			// before the link is ready is lost.
			if (!RemoteCallsEnabled)
				return;
			// AddRange copies the entries in queue order after any already waiting, so clearing
			// queuedRPC next leaves rpcToSend intact. Example: two queued calls and one in
			// rpcToSend gives three, the earlier one first.
			rpcToSend.AddRange(queuedRPC);
			queuedRPC.Clear();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void OnUpdate()
		{
			// Each frame: hook the network, release queued calls, then synchronize connections,
			// the last step only on a server.
			HookNetwork();
			ProcessQueuedRPC();
			if (IsServer)
				SynchronizeConnections();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnCreate()
		{
			// These dictionaries exist only from here on; SendResponse, Client_Disconnected and
			// ClearSynchronizationCache read them, so calling those before OnCreate throws a
			// NullReferenceException.
			Requests = new Dictionary<uint, RemoteRequestContext>();
			byId = new Dictionary<int, GameObject>();
			byGameObject = new Dictionary<GameObject, int>();
			syncSettings = new Dictionary<Connection, SynchronizationSettings>();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void InactiveObjects_CollectionChangedServer(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void InactiveObjects_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void SynchronizationComponent_SynchronizationStarted()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void Server_ClosingConnection(object sender, Connection e)
		{
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		void Server_ResumingConnection(object sender, Connection e)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void Server_PausingConnection(object sender, Connection e)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void World_LoadingScene(object sender, EventArgs e)
		{
        }

		[MethodImpl(MethodImplOptions.NoInlining)]
		void Client_LinkReady(object sender, ClientLink e)
		{
			// From now on ProcessQueuedRPC releases the held calls into rpcToSend.
			RemoteCallsEnabled = true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void Client_Disconnected(object sender, EventArgs e)
		{
			// Nothing answers the requests still waiting.
			RemoteCallsEnabled = false;
			// A copy of the values is walked, so the loop does not depend on Requests staying
			// unchanged while each Cancel runs.
			foreach (var request in Requests.Values.ToList())
				request.Cancel();
			// Cleared after all are cancelled, so a response arriving later finds no entry in
			// SendResponse and is dropped.
			Requests.Clear();
			// The copies of the server's objects go with the server.
			ClearSynchronizationCache(false);
		}

		/// <summary>
		/// Forgets the network ids and what each connection was sent; unless only the cache is
		/// cleared, the objects made as the server's are destroyed too.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ClearSynchronizationCache(bool clearCacheOnly = true)
		{
			// Every connection keeps its state entry; only its record of what was created and sent
			// is emptied.
			foreach (var connectionState in connectionStates.Values)
			{
				connectionState.Created.Clear();
				connectionState.Sent.Clear();
			}
			// With clearCacheOnly false, each object the synchronization made that is not
			// destroyed yet gets destroyed; ToList takes the list before any Destroy runs, so
			// destroying cannot disturb the query.
			if (!clearCacheOnly)
				foreach (var gameObject in objectsMadeBySynchronization.Where(go => !go.Destroyed).ToList())
					gameObject.Destroy();
			// Cleared in either case, so with clearCacheOnly true the objects stay in the world
			// but are no longer tracked as made by synchronization.
			objectsMadeBySynchronization.Clear();
			// Both id maps are emptied together, so no id or object is left in one without the
			// other.
			byId.Clear();
			byGameObject.Clear();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ClearSynchronizationCache(Connection connection, bool clearCacheOnly = true)
		{
		}

        public bool InDeterministicWorld
        {

            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void OnStart()
		{
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnDestroy()
		{
			// Unhook runs before the cache is cleared, and the clear passes false, so the objects
			// made by synchronization are destroyed rather than only forgotten.
			Unhook();
			// The copies of the server's objects go with the synchronization that made them.
			ClearSynchronizationCache(false);
		}

		public class InitializationFrame : CommanderComponent.Frame
		{
			public InitializationFrame(int frameId)
				: base(frameId)
			{
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void AddCommandOnStart(string name, Component component, params object[] args)
			{
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void AddCommandOnLoad(string name, Component component, params object[] args)
			{
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SendFrame(InitializationFrame frame)
		{

		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[Remote(RemoteAttribute.Permission.Any)]
		public void SetError(int module, int errorCode, string title = "", string message = "", string debugInfo = "", bool disconnect = true)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[Remote(RemoteAttribute.Permission.Any)]
		public void StartSynchronization(bool enableRPC = true, RemoteSource source = null)
		{

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
		[Remote(RemoteAttribute.Permission.Any)]
		void StartUnreliableSynchronization(RemoteSource source = null)
        {

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
		[Remote(RemoteAttribute.Permission.Any)]
		public void StartRPCSynchronization(RemoteSource source = null)
		{

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
		[Remote(RemoteAttribute.Permission.Any)]
		public void InitialLoadingReplay()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[Remote(RemoteAttribute.Permission.Any)]
		public void LoadReplay(byte[] replayData)
		{

		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void ResetNetworkIds()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void SendFrame(CommanderComponent.Frame frame)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void Commander_FrameExecuted(object sender, CommanderComponent.Frame frame)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void SynchronizedComponentRemoved(Component component, ComponentGroup group)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void RemoveComponentFromDeltaCache(Component component)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void SynchronizedComponentAdded(Component component, ComponentGroup group)
		{
		}

		/// <summary>
		/// The object is synchronized (or not) whatever its components.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void AllowSynchronization(GameObject go, bool allowSynchronization)
		{
			// Written through the indexer, so calling again for the same object keeps only the
			// latest value instead of failing on a duplicate.
			synchronizationAllowed[go] = allowSynchronization;
        }

		[MethodImpl(MethodImplOptions.NoInlining)]
		void AddComponent(Component component)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void RemoveComponent(Component component)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void ChangeSyncInfo(Component component, bool addComponent)
        {
        }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void OnStop()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void Commander_FrameFailed(object sender, CommanderComponent.Frame frame)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[Verb("Foreground")]
		public void World_EnterForeground()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SendServerCommandResponse(string commandName, Component component, params object[] args)
		{
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Remote(RemoteAttribute.Permission.Any)]
		public void ServerCommandResponse(RPC command, List<object> args)
		{
		}

        private Dictionary<int, GameObject> AllSynchronizedObject
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }

        private Dictionary<int, GameObject> AllObject
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void AddGameObject(GameObject go)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void SyncInfo_SynchronizableChanged(GameObjectSyncInfo goSyncInfo, Component component)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void SyncInfo_StatusChanged(GameObjectSyncInfo syncInfo)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void RegisterObject(GameObject go, int id)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void RegisterCreationSettings(GameObject go)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void RemoveGameObject(int id)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void RemoveGameObject(GameObject go)
		{
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void _RemoveId(int id)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void _RemoveObject(GameObject go)
		{
		}

		internal class SynchronizationFieldBitstreamDeltaCache
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			SynchronizationFieldBitstreamDeltaCache(BitStream bitstream)
			{
			}

			BitStream bitstream;
			
			BitStream Bitstream
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value)
		{
		}

		/// <summary>
		/// Synchronizes at once, outside the frame: the given number of rounds of the frame's network
		/// work (the queued calls, the server's objects to its connections, the packet sent), under
		/// the profiling event of the name.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ForceSynchronization(int iterations, string name)
		{
			// Push and Pop bracket all rounds, so the profiler sees one event of that name however
			// many rounds run; without ENABLE_PROFILER both calls drop out.
			PushEvent(name);
			// Example: iterations 3 runs the round three times; 0 or a negative count runs none,
			// though the event is still pushed and popped.
			for (int i = 0; i < iterations; i++)
			{
				// Each round is OnUpdate without HookNetwork, then the post-update send, so calls
				// are released, connections synchronized on a server, and the packet sent at once.
				ProcessQueuedRPC();
				if (IsServer)
					SynchronizeConnections();
				SendRPCNetworkPacket();
			}
			PopEvent();
		}

		/// <summary>
		/// The manager that calls arriving in this world run against: the synchronization of the
		/// world itself, which plays here.
		/// </summary>
		internal SynchronizationComponent LocalManager
		{
			// Null when this component has no World, thanks to the null-conditional access.
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return World?.Synchronization; }
		}

		/// <summary>
		/// The template of that name, read from the data paths (or the name as a path).
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal TObject GetTemplate(string templateName)
		{
			// When FindDataFile returns null the name itself is opened as a path; the using
			// disposes the stream once ReadTemplate returns or throws.
			using (var stream = TemplateReader.FileOpenRead(GameApplication.FindDataFile(templateName) ?? templateName))
				return World.ReadTemplate(stream, templateName);
		}
	}
}
