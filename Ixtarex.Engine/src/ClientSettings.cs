/*
 * Holds a client link's connection, matchmaking, room and timeout settings as private fields
 * behind properties that a property grid can show, grouped by Category attributes. Most properties
 * only have a setter that stores the value in its field, and a handful can also be read. The
 * internal online property gives a yes/no view derived from ServerLocation. The list properties
 * turn the filter and room-info dictionaries into fresh lists of key/value pairs. A few values are
 * internal fields, so code in the same assembly reads them directly instead of going through a
 * property.
 */
using Ixtarex.Util;
using Ixtarex.Templates;
using System.Collections.Generic;
using Ixtarex.OnlinePlatform;
using Ixtarex.Engine;

namespace Ixtarex.Engine {

///<summary>
///Client settings to be read in the level editor
public class ClientSettings  {

	/// <summary>
	/// These are the backing fields. Each public setter below stores straight into its field with
	/// no checks, so null strings, negative counts and zero timeouts are all kept exactly as given.
	/// </summary>
	private bool allowReconnect;
	private ClientComponent.AnubisCommand anubisCommand;
	/// <summary>
	/// serverLocation also backs the online property below, which treats None as offline and every
	/// other location as online.
	/// </summary>
	private ClientComponent.ServerLocation serverLocation;
	private bool startSynchronizationUponConnection;
	private bool startRPCSynchronizationUponConnection;
	private bool pauseCurrentLinkUponConnection;
	private string serverType;
	private string matcher;
	/// <summary>
	/// Keyed by name. AutomatchFilterList exposes this dictionary as a list of pairs and returns an
	/// empty list while it is still null.
	/// </summary>
	private Dictionary<string, RoomFilter> matchmakingFilters;
	private bool enableReliableChannel;
	private bool enableUnreliableChannel;
	private bool loadFromCurrentLevel;
	private string initialLevel;
	private int maxConnections;
	private int defaultControlRequestTimeout;
	private bool allowP2P;
	/// <summary>
	/// Internal rather than private, so code elsewhere in the assembly can read the host directly.
	/// The public Host property reads and writes this same field.
	/// </summary>
	internal string host;
	/// <summary>
	/// The device token of the link's user (push notifications), sent when the link connects.
	/// </summary>
	internal string deviceToken;
	private string serverPath;
	private string username;
	private string passwordEncrypted;
	[Ixtarex.Util.SerializeIgnore()]
	private static System.Guid encryptionId;
	private int channelFallbackTimeout;
	private int automatchEmbeddedDelayMS;
	/// <summary>
	/// Each entry pairs a request name with a timeout, as described on TimeoutEntry.
	/// </summary>
	private List<TimeoutEntry> customControlRequestTimeout;
	private int pingRecurringDelay;
	private int pingMaxRetries;
	private int pingSlowFrameThresholdMilliseconds;
	private int rttSampleCount;
	/// <summary>
	/// The dictionaries from here on stay null until assigned. The list properties that read them
	/// treat null as empty rather than throwing.
	/// </summary>
	private Dictionary<string, object> roomInfo;
	private Dictionary<string, object> teamRoomInfo;
	private RoomUser roomUser;
	private RoomUser teamRoomUser;
	private bool autoLaunchGame;
	private int teamRoomTimeoutInSeconds;
	private Dictionary<string, object> findRoomFilters;
	private int findRoomLimit;
	private int findRoomRecurringDelay;
	private Dictionary<string, object> findTeamRoomFilters;
	private int findTeamRoomLimit;
	private int getRoomInfoRecurringDelay;
	private int getTeamRoomInfoRecurringDelay;
	private string roomId;
	private string lobbyHost;
	private int lobbyPort;
	private string teamRoomId;
	private string teamLobbyHost;
	private int teamLobbyPort;
	private string localAnubisFinderHost;
	private int localAnubisFinderPort;

	/// <summary>
	/// System.ComponentModel.Category places the property under that heading in a property grid,
	/// and the same pattern repeats for the properties below.
	/// </summary>
	[System.ComponentModel.Category("Options")]
	public bool AllowReconnect{
		set{
            allowReconnect = value;
		}
	}
	
	[System.ComponentModel.Category("AnubisCommand")]
	public ClientComponent.AnubisCommand AnubisCommand{
		get{
            return anubisCommand;
		}
		set{
            anubisCommand = value;
		}
	}
	
	[System.ComponentModel.Category("ServerLocation")]
	public ClientComponent.ServerLocation ServerLocation{
		get{
            return serverLocation;
		}
		set{
            serverLocation = value;
		}
	}

	/// <summary>
	/// Whether the link goes to a server: any ServerLocation but None. Set false, the location
	/// becomes None; set true, a link at None goes back to Auto.
	/// </summary>
	internal bool online{
		// Any location other than None counts as online, so Auto and every other value read as
		// true.
		get{
            return serverLocation != ClientComponent.ServerLocation.None;
		}
		set{
            // Acts only when the requested state differs from the current one. With the location
            // at None, setting true gives Auto. With a non-None location, setting false gives
            // None, and a later true restores Auto rather than the earlier location. Setting true
            // while already online leaves the location unchanged.
            if (value != online)
                serverLocation = value ? ClientComponent.ServerLocation.Auto : ClientComponent.ServerLocation.None;
		}
	}
	
	/// <summary>
	/// This property has only a setter, so outside code can assign the flag but cannot read it back
	/// through it.
	/// </summary>
	[System.ComponentModel.Category("Options")]
	[Ixtarex.Util.SerializeIgnore()]
	public bool StartSynchronizationUponConnection{
		set{
            startSynchronizationUponConnection = value;			
		}
	}
	
	[System.ComponentModel.Category("Options")]
	[Ixtarex.Util.SerializeIgnore()]
	public bool StartRPCSynchronizationUponConnection{
		set{
            startRPCSynchronizationUponConnection = value;			
		}
	}
	
	[System.ComponentModel.Category("Options")]
	[Ixtarex.Util.SerializeIgnore()]
	public bool PauseCurrentLinkUponConnection{
		set{
            pauseCurrentLinkUponConnection = value;			
		}
	}
	
	[System.ComponentModel.Category("Options")]
	[Ixtarex.Util.VisibleIf("ShowServerType")]
	public string ServerType{
		get{
            return serverType;
		}
		set{
            serverType = value;
		}
	}
	
	[System.ComponentModel.Category("Options")]
	[Ixtarex.Util.VisibleIf("ShowMatcher")]
	public string Matcher{
		get{
            return matcher;
		}
		set{
            matcher = value;
		}
	}
	
	/// <summary>
	/// This is the writable side of the filters. AutomatchFilterList below is the read-only list
	/// view of the same dictionary.
	/// </summary>
	[Ixtarex.Util.VisibleIf("DoNotShow")]
	[Ixtarex.Util.SerializeIgnore()]
	[System.ComponentModel.Category("Options")]
	public Dictionary<string, RoomFilter> MatchmakingFilters{
		set{
	        matchmakingFilters = value;
		}
	}
	
	[Ixtarex.Util.SerializeIgnore()]
	[System.ComponentModel.Category("Options")]
	[Ixtarex.Util.VisibleIf("ShowMatchmakingOptions")]
	public List<KeyValuePair<string, RoomFilter>> AutomatchFilterList{
		get{
			// Builds a new list on every read, so adding to or removing from the returned list
			// does not change matchmakingFilters.
			List<KeyValuePair<string, RoomFilter>> list = new List<KeyValuePair<string, RoomFilter>>();
			if(matchmakingFilters == null) return list;
			
			// Pairs are copied in the dictionary's enumeration order. KeyValuePair is a struct, so
			// each list entry is an independent copy.
			foreach(var x in matchmakingFilters) list.Add(x);
			return list;
		}
	}
	
	[System.ComponentModel.Category("Options")]
	[Ixtarex.Util.SerializeIgnore()]
	public bool EnableReliableChannel{
		set{
            enableReliableChannel = value;			
		}
	}
	
	[System.ComponentModel.Category("Options")]
	[Ixtarex.Util.SerializeIgnore()]
	public bool EnableUnreliableChannel{
		set{
            enableUnreliableChannel = value;
		}
	}
	
	[System.ComponentModel.Category("Options")]
	[Ixtarex.Util.VisibleIf("ShowLoadFromCurrentLevel")]
	public bool LoadFromCurrentLevel{
		set{
            loadFromCurrentLevel = value;
		}
	}
	
	[System.ComponentModel.Category("Options")]
	[Ixtarex.Util.VisibleIf("ShowInitialLevel")]
	[Ixtarex.Util.FileName("Level", "*.level")]
	public string InitialLevel{
		set{
            initialLevel = value;
		}
	}
	
	[System.ComponentModel.Category("Options")]
	[Ixtarex.Util.VisibleIf("ShowMaxConnections")]
	public int MaxConnections{
		set{
            maxConnections = value;
		}
	}
	
	
	[System.ComponentModel.Category("Timeout")]
	public int DefaultControlRequestTimeout{
		get{
            return defaultControlRequestTimeout;
		}
		set{
            defaultControlRequestTimeout = value;
		}
	}
	
	[System.ComponentModel.Category("P2P")]
	public bool AllowP2P{
		set{
            allowP2P = value;
		}
	}
	
	/// <summary>
	/// Shares the internal host field with assembly code, so both the property and direct access
	/// see one value.
	/// </summary>
	[System.ComponentModel.Category("SSH")]
	[Ixtarex.Util.VisibleIf("ShowSSHOptions")]
	public string Host{
		get{
            return host;
		}
		set{
            host = value;
		}
	}

	/// <summary>
	/// Backs Port. It is internal like host, so the host and port can both be read inside the
	/// assembly.
	/// </summary>
	internal int port;

	/// <summary>
	/// The port of Host the link connects to.
	/// </summary>
	[System.ComponentModel.Category("SSH")]
	public int Port{
		get{
            return port;
		}
		set{
            port = value;
		}
	}
	
	private string platform;
	/// <summary>
	/// Internal like host and port. The public TeamHost and TeamPort setters write these fields,
	/// and neither has a public getter.
	/// </summary>
	internal string teamHost;
	internal int teamPort;

	/// <summary>
	/// The platform the link's server is reached through.
	/// </summary>
	[System.ComponentModel.Category("SSH")]
	public string Platform{
		set{
            platform = value;
		}
	}

	/// <summary>
	/// The host and port of the team room's server.
	/// </summary>
	[System.ComponentModel.Category("SSH")]
	public string TeamHost{
		set{
            teamHost = value;
		}
	}

	[System.ComponentModel.Category("SSH")]
	public int TeamPort{
		set{
            teamPort = value;
		}
	}
	
	[System.ComponentModel.Category("SSH")]
	[Ixtarex.Util.VisibleIf("ShowSSHOptions")]	
	public string ServerPath{
		set{
            serverPath = value;
		}
	}
	
	[System.ComponentModel.Category("SSH")]
	[Ixtarex.Util.VisibleIf("ShowSSHOptions")]
	public string Username{
		set{
            username = value;
		}
	}
	
	[System.ComponentModel.Category("SSH")]
	[Ixtarex.Util.VisibleIf("DoNotShow")]
	[Ixtarex.Util.SerializeIgnore()]
	public string PasswordEncrypted{
		set{
            passwordEncrypted = value;
		}
	}

	/// <summary>
	/// Unlike its neighbours, this property and the next carry no Category attribute, so a property
	/// grid lists them under its default group.
	/// </summary>
	public int ChannelFallbackTimeout{
		set{
            channelFallbackTimeout = value;	
		}
	}
	
	public int AutomatchEmbeddedDelayMS {
		set{
            automatchEmbeddedDelayMS = value;
		}
	}
	
	[System.ComponentModel.Category("Timeout")]
	[Ixtarex.Util.SerializeIgnore()]
	public List<TimeoutEntry> CustomControlRequestTimeout {
		set{
            customControlRequestTimeout = value;
		}
	}
	
	[System.ComponentModel.Category("Timeout")]
	public int PingRecurringDelay{
		set{
            pingRecurringDelay = value;
		}
	}
	
	[System.ComponentModel.Category("Timeout")]
	public int PingMaxRetries{
		get{
            return pingMaxRetries;
		}
		set{
            pingMaxRetries = value;
		}
	}
	
	[System.ComponentModel.Category("Timeout")]
	public int PingSlowFrameThresholdMilliseconds{
		set{
            pingSlowFrameThresholdMilliseconds = value;
		}
	}
	
	[System.ComponentModel.Category("Options")]
	public int RTTSampleCount{
		set{
            rttSampleCount = value;
		}
	}
	
	
	[System.ComponentModel.Category("Options")]
	[Ixtarex.Util.VisibleIf("DoNotShow")]
	[Ixtarex.Util.SerializeIgnore()]
	public Dictionary<string, object> RoomInfo{
		set{
            roomInfo = value;
		}
	}
	
	[System.ComponentModel.Category("Options")]
	[Ixtarex.Util.VisibleIf("DoNotShow")]
	[Ixtarex.Util.SerializeIgnore()]
	public Dictionary<string, object> TeamRoomInfo{
		set{
            teamRoomInfo = value;
		}
	}	
	
	[System.ComponentModel.Category("Options")]
	[Ixtarex.Util.VisibleIf("DoNotShow")]
	[Ixtarex.Util.SerializeIgnore()]
	public RoomUser RoomUser{
		set{
            roomUser = value;
		}
	}
	
	[System.ComponentModel.Category("Options")]
	[Ixtarex.Util.VisibleIf("DoNotShow")]
	[Ixtarex.Util.SerializeIgnore()]
	public RoomUser TeamRoomUser{
		set{
            teamRoomUser = value;
		}
	}
	
	
	[System.ComponentModel.Category("Options")]
	[Ixtarex.Util.VisibleIf("ShowCreateRoomOptions")]
	[Ixtarex.Util.SerializeIgnore()]
	public List<KeyValuePair<string, object>> RoomInfoList{
		get{
			// Copies roomInfo into a fresh list and then writes every pair back under its own key.
			// A read therefore leaves the dictionary's keys and values as they were and returns a
			// snapshot.
			List<KeyValuePair<string, object>> list = new List<KeyValuePair<string, object>>();
			
			// A null dictionary gives an empty list, and nothing is written back.
			if(roomInfo == null) return list;
			
			foreach(var x in roomInfo) list.Add(x);
			// ForEach runs only after the foreach above has finished, so the write-back does not
			// change roomInfo while it is being enumerated.
			list.ForEach(StoreRoomInfoEntry);
			return list;
		}
	}
	/// <summary>
	/// Assigns through the indexer, which overwrites an existing key or adds a missing one. Its
	/// only caller passes keys it has just read from roomInfo.
	/// </summary>
	private void StoreRoomInfoEntry(KeyValuePair<string, object> x) {
		roomInfo[x.Key] = x.Value;
	}
	
	[Ixtarex.Util.VisibleIf("ShowCreateRoomOptions")]
	[Ixtarex.Util.SerializeIgnore()]
	[System.ComponentModel.Category("Options")]
	public bool AutoLaunchGame{
		set{
            autoLaunchGame = value;
		}
	}
	
	
	[System.ComponentModel.Category("Options")]
	[Ixtarex.Util.VisibleIf("ShowCreateTeamRoomOptions")]
	[Ixtarex.Util.SerializeIgnore()]
	public List<KeyValuePair<string, object>> TeamRoomInfoList{
		// Uses the same copy-and-write-back steps as RoomInfoList, applied to teamRoomInfo.
		get{
			List<KeyValuePair<string, object>> list = new List<KeyValuePair<string, object>>();
			
			if(teamRoomInfo == null) return list;
			
			foreach(var x in teamRoomInfo) list.Add(x);
			list.ForEach(StoreTeamRoomInfoEntry);
			return list;
		}
	}
	/// <summary>
	/// Called only from TeamRoomInfoList after its null check, so teamRoomInfo exists when this
	/// runs.
	/// </summary>
	private void StoreTeamRoomInfoEntry(KeyValuePair<string, object> x) {
		teamRoomInfo[x.Key] = x.Value;
	}
	
	[Ixtarex.Util.SerializeIgnore()]
	[System.ComponentModel.Category("Options")]
	[Ixtarex.Util.VisibleIf("ShowCreateTeamRoomOptions")]
	public int TeamRoomTimeoutInSeconds{
		set{
            teamRoomTimeoutInSeconds = value;
		}
	}
	
	[Ixtarex.Util.SerializeIgnore()]
	[Ixtarex.Util.VisibleIf("DoNotShow")]
	[System.ComponentModel.Category("Options")]
	public Dictionary<string, object> FindRoomFilters{
		set{
            findRoomFilters = value;
		}
	}
	
	
	[System.ComponentModel.Category("Options")]
	[Ixtarex.Util.VisibleIf("ShowFindRoomOptions")]
	[Ixtarex.Util.SerializeIgnore()]
	public List<KeyValuePair<string, object>> FindRoomFilterList{
		// Uses the same scheme for findRoomFilters. Its values are plain objects rather than
		// RoomFilter, unlike the matchmaking filters.
		get{
			List<KeyValuePair<string, object>> list = new List<KeyValuePair<string, object>>();
			if(findRoomFilters == null) return list;
			
			foreach(var x in findRoomFilters) list.Add(x);
			list.ForEach(StoreFindRoomFilterEntry);
			return list;
		}
	}
	/// <summary>
	/// Called only from FindRoomFilterList once findRoomFilters is known to be non-null.
	/// </summary>
	private void StoreFindRoomFilterEntry(KeyValuePair<string, object> x) {
		findRoomFilters[x.Key] = x.Value;
	}
	
	
	[System.ComponentModel.Category("Options")]
	[Ixtarex.Util.VisibleIf("ShowFindRoomOptions")]
	[Ixtarex.Util.SerializeIgnore()]
	public int FindRoomLimit{
		set{
            findRoomLimit = value;
		}
	}
	
	[System.ComponentModel.Category("Options")]
	[Ixtarex.Util.VisibleIf("ShowFindRoomOptions")]
	[Ixtarex.Util.SerializeIgnore()]
	public int FindRoomRecurringDelay{
		set{
            findRoomRecurringDelay = value;
		}
	}
	
	[Ixtarex.Util.VisibleIf("DoNotShow")]
	[Ixtarex.Util.SerializeIgnore()]
	[System.ComponentModel.Category("Options")]
	public Dictionary<string, object> FindTeamRoomFilters{
		set{
            findTeamRoomFilters = value;
		}
	}
	
	[System.ComponentModel.Category("Options")]
	[Ixtarex.Util.VisibleIf("ShowFindTeamRoomOptions")]
	[Ixtarex.Util.SerializeIgnore()]
	public int FindTeamRoomLimit{
		set{
            findTeamRoomLimit = value;
		}
	}
	
	[System.ComponentModel.Category("Options")]
	[Ixtarex.Util.VisibleIf("ShowGetRoomInfoOptions")]
	[Ixtarex.Util.SerializeIgnore()]
	public int GetRoomInfoRecurringDelay{
		set{
            getRoomInfoRecurringDelay = value;
		}
	}
	
	[Ixtarex.Util.SerializeIgnore()]
	[Ixtarex.Util.VisibleIf("ShowGetTeamRoomInfoOptions")]
	[System.ComponentModel.Category("Options")]
	public int GetTeamRoomInfoRecurringDelay{
		set{
	        getTeamRoomInfoRecurringDelay = value;
		}
	}
	
	[System.ComponentModel.Category("Options")]
	[Ixtarex.Util.SerializeIgnore()]
	[Ixtarex.Util.VisibleIf("ShowJoinRoomOptions")]
	public string RoomId	{
		set{
            roomId = value;
		}
	}
	
	[System.ComponentModel.Category("Options")]
	[Ixtarex.Util.VisibleIf("ShowJoinRoomOptions")]
	[Ixtarex.Util.SerializeIgnore()]
	public string LobbyHost	{
		set{
            lobbyHost = value;
		}
	}
	
	[Ixtarex.Util.VisibleIf("ShowJoinRoomOptions")]
	[Ixtarex.Util.SerializeIgnore()]
	[System.ComponentModel.Category("Options")]
	public int LobbyPort{
		set{
            lobbyPort = value;
		}
	}
	
	[Ixtarex.Util.SerializeIgnore()]
	[Ixtarex.Util.VisibleIf("ShowJoinTeamRoomOptions")]
	[System.ComponentModel.Category("Options")]
	public string TeamRoomId	{
		set{
            teamRoomId = value;
		}
	}
	
	[System.ComponentModel.Category("Options")]
	[Ixtarex.Util.VisibleIf("ShowJoinTeamRoomOptions")]
	[Ixtarex.Util.SerializeIgnore()]
	public string TeamLobbyHost	{
		set{
            teamLobbyHost = value;
		}
	}
	
	[Ixtarex.Util.SerializeIgnore()]
	[System.ComponentModel.Category("Options")]
	[Ixtarex.Util.VisibleIf("ShowJoinTeamRoomOptions")]
	public int TeamLobbyPort{
		set{
            teamLobbyPort = value;
		}
	}

	/// <summary>
	/// The player's session token, sent in the Authentication header when the link looks for
	/// rooms.
	/// </summary>
	internal string authToken;
	
	///<summary>
	///Requests special timeout for a specific request.
	public struct TimeoutEntry{
		/// <summary>
		/// TimeoutEntry is a struct, so an entry read from a List is a copy. Setting RequestName or
		/// Timeout on an element fetched from the list changes only that copy.
		/// </summary>
		private string requestName;
		private int timeout;

		/// <summary>
		/// Both setters assign without validation, so an empty name or a non-positive timeout is
		/// stored as given.
		/// </summary>
		public string RequestName{
			set{
                requestName = value;
			}
		}
		
		public int Timeout{
			set{
                timeout = value;
			}
		}
	}
}
}
