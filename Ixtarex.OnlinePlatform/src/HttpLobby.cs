/*
 * Wraps the lobby service's JSON command protocol and defines the helper types its callers pass
 * and receive. Each public API method builds a JObject whose "cmd" property names the operation
 * and hands it to SendCommandAsync, which opens a federated request, sends it, validates the reply
 * and returns the parsed body. RoomFilter values are serialized into the room query, and RoomUser
 * keeps every attribute in one JObject that its properties read and write by key. RoomUserComparer
 * matches users by credential or fedId, and RoomInfo records a room's id and lobby address.
 */
#region Using
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml;
using System.Xml.Serialization;
using System.Threading.Tasks;
using System.Threading;

using System.Net.Http;
using System.Net.Http.Headers;

using Ixtarex.Collections;
using Ixtarex.Util;
using Ixtarex.Logs;

using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
#endregion

namespace Ixtarex.OnlinePlatform
{
	public class HttpLobby : Service
	{
		#region SERVICE DEFINITION
		/// <summary>
		/// A new array is built on every read, so callers can't alter the scope list the next
		/// request uses.
		/// </summary>
		private string[] Scopes { get { return new string[] { FedScopes.OpenId, FedScopes.Slingshot, FedScopes.Lobby, FedScopes.LobbyCores, FedScopes.LobbyDevices}; } }
		private string[] GameServerScopes { get { return new string[] { FedScopes.OpenId, FedScopes.Slingshot, FedScopes.Lobby, FedScopes.LobbyCores, FedScopes.LobbyDevices, FedScopes.LobbyGameServers }; } }

		public HttpLobby () : base("Lobby", "4.0.0")
		{}

		/// <summary>
		/// A null command becomes a GET with no body and any other command a POST. Every API method
		/// funnels through here, so request setup, response validation and logging are shared.
		/// </summary>
		async Task<JObject> SendCommandAsync(JObject command, CancellationToken ct, string host = null, int? port = null, bool isLocal = false)
		{
			// Both branches request the same Scopes. The local branch needs port to have a value,
			// since port.Value throws InvalidOperationException when it is null. The remote branch
			// asks for a generated token and lets host and port stay null.
			FedRequestMessage fedMsg = !isLocal
				? await FedUtils.CreateRequestMessageAsync(Application.ConnectionString, generateToken: true, inScope: Scopes, ct: ct, host: host, port: port)
				: await FedUtils.CreateRequestMessageAsync(Application.ConnectionString, string.Empty, host, port.Value, inScope: Scopes, ct: ct);

			// Send the request
			HttpResponseMessage resMessage;
			if(command == null)
			{
				resMessage = await fedMsg.SendRequestAsync(HttpMethod.Get, string.Empty, ct);
			}
			else
			{
				// The command goes out as compact single-line JSON with a text/plain content type.
				StringContent content = new StringContent(command.ToString(Newtonsoft.Json.Formatting.None));
				content.Headers.ContentType = new MediaTypeHeaderValue("text/plain");
				resMessage = await fedMsg.SendRequestAsync(HttpMethod.Post, string.Empty, ct, null, content);
			}

			// Validation runs before any parsing, so the body is only read once the response has
			// passed it.
			fedMsg.ValidateResponse(resMessage);
			// The reply is logged at Verbose before the method parses it again to return it; a
			// body that is not a JSON object throws from JObject.Parse.
			LogChannel.Core.Log(LogLevel.Verbose, JObject.Parse(await resMessage.Content.ReadAsStringAsync()));
			return JObject.Parse(await resMessage.Content.ReadAsStringAsync());
		}
		#endregion SERVICE DEFINITION

		#region UTILS

		#endregion UTILS

		#region API CALLS
		/// <summary>
		/// Sends the same "sysMgmt/rooms" command as GetRoomsAsync but with no roomFilter property.
		/// </summary>
		public async Task<JObject> GetAllRoomsAsync(CancellationToken ct, string host = null, int? port = null, bool isLocal = false)
		{
			return await SendCommandAsync(new JObject(new JProperty("cmd", "sysMgmt/rooms"),
				 new JProperty("extendedInfo", true)), ct, host, port, isLocal);
		}

		public async Task<JObject> GetRoomsAsync(Dictionary<string, RoomFilter> roomFilters, CancellationToken ct, string host = null, int? port = null, bool isLocal = false)
		{
			// Each dictionary key becomes a property name holding that RoomFilter's serialized
			// form. A null dictionary is still sent, as a JSON null roomFilter.
			return await SendCommandAsync(new JObject(new JProperty("cmd", "sysMgmt/rooms"),
				 new JProperty("roomFilter", roomFilters != null ? JToken.FromObject(roomFilters) : null),
				 new JProperty("extendedInfo", true)), ct, host, port, isLocal);
		}
		public async Task<JObject> GetRoomInfoAsync(string roomId, CancellationToken ct, string host = null, int? port = null, bool isLocal = false)
		{
			return await SendCommandAsync(new JObject(new JProperty("cmd", "getRoom"),
				 new JProperty("roomId", roomId)), ct, host, port, isLocal);
		}

		public async Task<JObject> CreateRoomDedicatedServerAsync(string serverType, Dictionary<string, object> roomInfo, IEnumerable<string> reservationCodes, TimeSpan? timeout, CancellationToken ct, string host = null, int? port = null, bool isLocal = false)
		{
			// host, port and serverCapabilities are always sent as empty, 0 and 0. The host and
			// port parameters only choose where the command itself goes.
			return await SendCommandAsync(new JObject(new JProperty("cmd", "createRoomDedicatedServer"),
				new JProperty("host", string.Empty),
				new JProperty("port", 0),
				new JProperty("serverCapabilities", 0),
				new JProperty("serverType", serverType),
				new JProperty("roomInfo", roomInfo != null ? JToken.FromObject(roomInfo) : new JObject()),
				new JProperty("reservationCodes", reservationCodes != null ? JToken.FromObject(reservationCodes) : new JArray()),
				new JProperty("timeout", timeout.HasValue ? (int) timeout.Value.TotalSeconds : 0)), ct, host, port, isLocal);
		}
		public async Task<JObject> CreateRoomAsync(string roomId, Dictionary<string, object> roomInfo, IEnumerable<string> reservationCodes, TimeSpan? timeout, CancellationToken ct, string host = null, int? port = null, bool isLocal = false)
		{
			// A null roomId goes out as an empty string. Null roomInfo and reservationCodes become
			// an empty object and an empty array.
			return await SendCommandAsync(new JObject(new JProperty("cmd", "createRoom"),
				new JProperty("roomId", roomId ?? string.Empty),
				new JProperty("roomInfo", roomInfo != null ? JToken.FromObject(roomInfo) : new JObject()),
				new JProperty("reservationCodes", reservationCodes != null ? JToken.FromObject(reservationCodes) : new JArray()),
				new JProperty("timeout", timeout.HasValue ? (int) timeout.Value.TotalSeconds : 0)), ct, host, port, isLocal);
		}
		/// <summary>
		/// Unlike the overload above, a null roomInfo is sent as a JSON null, and the
		/// reservationCodes and timeout keys are left out entirely.
		/// </summary>
		public async Task<JObject> CreateRoomAsync(string roomId, Dictionary<string, object> roomInfo, CancellationToken ct, string host = null, int? port = null, bool isLocal = false)
		{
			return await SendCommandAsync(new JObject(new JProperty("cmd", "createRoom"),
				new JProperty("roomId", roomId ?? string.Empty),
				roomInfo != null
					? new JProperty("roomInfo", JToken.FromObject(roomInfo))
					: new JProperty("roomInfo", null)), ct, host, port, isLocal);
		}

		public async Task<JObject> MergeRoomInfoAsync(string roomId, Dictionary<string, object> roomInfo, CancellationToken ct, string host = null, int? port = null, bool isLocal = false)
		{
			return await SendCommandAsync(new JObject(new JProperty("cmd", "mergeRoomInfo"),
				new JProperty("roomId", roomId),
				new JProperty("roomInfo", roomInfo != null ? JToken.FromObject(roomInfo) : new JObject())), ct, host, port, isLocal);
		}

		/// <summary>
		/// The fedId argument is serialized under the "credential" key, and a null roomUserInfo is
		/// sent as an empty object.
		/// </summary>
		public async Task<JObject> JoinRoomAsync(string roomId, Credential fedId, Dictionary<string, object> roomUserInfo, CancellationToken ct, string host = null, int? port = null, bool isLocal = false)
		{
			return await SendCommandAsync(new JObject(new JProperty("cmd", "joinRoom"),
				new JProperty("roomId", roomId),
				new JProperty("credential", JToken.FromObject(fedId)),
				new JProperty("roomUserInfo", roomUserInfo != null ? JToken.FromObject(roomUserInfo) : new JObject())), ct, host, port, isLocal);
		}

		public async Task<JObject> MergeRoomUserInfoAsync(string roomId, Dictionary<string, object> roomUserInfo, CancellationToken ct, string host = null, int? port = null, bool isLocal = false)
		{
			return await SendCommandAsync(new JObject(new JProperty("cmd", "mergeRoomUserInfo"),
				new JProperty("roomId", roomId),
				new JProperty("roomUserInfo", roomUserInfo != null ? JToken.FromObject(roomUserInfo) : new JObject())), ct, host, port, isLocal);
		}

		public async Task<JObject> LeaveRoomAsync(string roomId, CancellationToken ct, string host = null, int? port = null, bool isLocal = false)
		{
			return await SendCommandAsync(new JObject(new JProperty("cmd", "leaveRoom"),
				new JProperty("roomId", roomId)), ct, host, port, isLocal);
		}

		public async Task<JObject> ReserveAsync(string roomId, string reservationCode, CancellationToken ct, string host = null, int? port = null, bool isLocal = false)
		{
			return await SendCommandAsync(new JObject(new JProperty("cmd", "reserve"),
				new JProperty("roomId", roomId),
				new JProperty("reservationCode", reservationCode)), ct, host, port, isLocal);
		}

		public async Task<JObject> ReserveAsync(string roomId, IEnumerable<string> reservationCodes, CancellationToken ct, string host = null, int? port = null, bool isLocal = false)
		{
			return await SendCommandAsync(new JObject(new JProperty("cmd", "reserve"),
				new JProperty("roomId", roomId),
				new JProperty("reservationCodes", reservationCodes != null ? JToken.FromObject(reservationCodes) : new JArray())), ct, host, port, isLocal);
		}


		/// <summary>
		/// The overloads without keepRoomAlive leave that key out of the command altogether instead
		/// of sending false.
		/// </summary>
		public async Task<JObject> ReleaseReservationAsync(string roomId, string reservationCode, CancellationToken ct, string host = null, int? port = null, bool isLocal = false)
		{
			return await SendCommandAsync(new JObject(new JProperty("cmd", "releaseReservation"),
				new JProperty("roomId", roomId),
				new JProperty("reservationCode", reservationCode)), ct, host, port, isLocal);
		}

		public async Task<JObject> ReleaseReservationAsync(string roomId, IEnumerable<string> reservationCodes, CancellationToken ct, string host = null, int? port = null, bool isLocal = false)
		{
			return await SendCommandAsync(new JObject(new JProperty("cmd", "releaseReservation"),
				new JProperty("roomId", roomId),
				new JProperty("reservationCodes", reservationCodes != null ? JToken.FromObject(reservationCodes) : new JArray())), ct, host, port, isLocal);
		}

		public async Task<JObject> ReleaseReservationAsync(string roomId, string reservationCode, bool keepRoomAlive, CancellationToken ct, string host = null, int? port = null, bool isLocal = false)
		{
			return await SendCommandAsync(new JObject(new JProperty("cmd", "releaseReservation"),
				new JProperty("roomId", roomId),
				new JProperty("reservationCode", reservationCode),
				new JProperty("keepRoomAlive", keepRoomAlive)), ct, host, port, isLocal);
		}

		public async Task<JObject> ReleaseReservationAsync(string roomId, IEnumerable<string> reservationCodes, bool keepRoomAlive, CancellationToken ct, string host = null, int? port = null, bool isLocal = false)
		{
			return await SendCommandAsync(new JObject(new JProperty("cmd", "releaseReservation"),
				new JProperty("roomId", roomId),
				new JProperty("reservationCodes", reservationCodes != null ? JToken.FromObject(reservationCodes) : new JArray()),
				new JProperty("keepRoomAlive", keepRoomAlive)), ct, host, port, isLocal);
		}

		public async Task<JObject> DeleteRoomAsync(string roomId, CancellationToken ct, string host = null, int? port = null, bool isLocal = false)
		{
			return await SendCommandAsync(new JObject(new JProperty("cmd", "deleteRoom"),
				new JProperty("roomId", roomId)), ct, host, port, isLocal);
		}
		#endregion API CALLS
	}

	#region UTILITY STRUCTURES
	/// <summary>
	/// Describes one room filter as an operator, a kind and a string value that encodes single, Or
	/// and Range filters.
	/// </summary>
	public class RoomFilter
	{
		public enum OperatorEnum {Equal, NotEqual}

		public enum FilterTypeEnum { Single, Or, Range}

		OperatorEnum _op;
		FilterTypeEnum _type;
		string _val;

		[Browsable(true)]
		public OperatorEnum Operator
		{
			get
			{
				return this._op;
			}
			private set
			{
				this._op = value;
			}
		}
		[Browsable(true)]
		public FilterTypeEnum FilterType
		{
			get
			{
				return this._type;
			}
			private set
			{
				this._type = value;
			}
		}
		[Browsable(true)]
		public string Value
		{
			get
			{
				return this._val;
			}
			private set
			{
				this._val = value;
			}
		}

		/// <summary>
		/// FilterType keeps its default of Single here until a public constructor or setter assigns
		/// it.
		/// </summary>
		private RoomFilter(OperatorEnum op = OperatorEnum.Equal)
		{
			Operator = op;
			Value = null;
		}

		public RoomFilter(string value, OperatorEnum op = OperatorEnum.Equal) : this(op)
		{
			FilterType = FilterTypeEnum.Single;
			Value = value;
		}

		public RoomFilter(int value, OperatorEnum op = OperatorEnum.Equal) : this(op)
		{
			FilterType = FilterTypeEnum.Single;
			Value = value.ToString();
		}

		/// <summary>
		/// A min of 10 and a max of 20 store Value "10;20" with FilterType Range.
		/// </summary>
		public RoomFilter(int min, int max, OperatorEnum op = OperatorEnum.Equal) : this(op)
		{
			// Range
			SetRange(min, max);
		}

		/// <summary>
		/// bool.ToString yields "True" or "False", so the capitalized text is what gets sent.
		/// </summary>
		public RoomFilter(bool value, OperatorEnum op = OperatorEnum.Equal) : this(op)
		{
			FilterType = FilterTypeEnum.Single;
			Value = value.ToString();
		}

		public void SetValue<T>(T value)
		{
			Value = value.ToString();
			FilterType = FilterTypeEnum.Single;
		}

		/// <summary>
		/// values [3, 5, 7] become "3;5;7" with FilterType Or, while a single-item list goes
		/// through SetValue and stays Single. An empty list gives an empty Value of kind Or.
		/// </summary>
		public void SetValues<T>(IList<T> values)
		{
			// If 1 item, pass it to SetValue()
			if(values.Count == 1)
			{
				SetValue(values[0]);
				return;
			}

			Value = string.Join(";", values);
			FilterType = FilterTypeEnum.Or;
		}

		public void SetRange(int min, int max)
		{
			Value = min.ToString() + ";" + max.ToString();
			FilterType = FilterTypeEnum.Range;
		}
	}

	/// <summary>
	/// The key and value can be set through properties but are never read back.
	/// </summary>
	public struct BrowsableKeyValuePair<TKey, TValue>
	{
		TKey _key;
		TValue _value;

		public BrowsableKeyValuePair(TKey key, TValue value)
		{
			// A struct constructor must assign every field before it can call the property
			// setters, so both fields are first set to their defaults.
			_key = default(TKey);
			_value = default(TValue);
			Key = key;
			Value = value;
		}

		[Browsable(true)]
		public TKey Key
		{
			set
			{
				_key = value;
			}
		}

		[Browsable(true)]
		public TValue Value
		{
			set
			{
				_value = value;
			}
		}
	}

	public partial class RoomUser
	{
		/// <summary>
		/// The backing object for every property below. Keys written here use the lobby's own
		/// names, such as "mmScore" or "slingshotControllerTimeout".
		/// </summary>
		JObject json;

		/// <summary>
		/// The getter returns the raw JToken, or null for a missing key. The setter converts the
		/// value with JToken.FromObject.
		/// </summary>
		public object this[string key]
		{
			get
			{
				return json[key];
			}
			set
			{
				json[key] = JToken.FromObject(value);
			}
		}

		/// <summary>
		/// The entries of the user's array under that key (e.g. "Data"); null when it holds none.
		/// </summary>
		public JToken[] GetArray(string key)
		{
			JArray array = json[key] as JArray;
			if (array == null)
				return null;
			// The entries are copied into a new array, so replacing an item in the result leaves
			// the user's JArray unchanged.
			JToken[] items = new JToken[array.Count];
			array.CopyTo(items, 0);
			return items;
		}

		[Browsable(true)]
		public Credential Credential
		{
			get
			{
				// A missing "credential" yields a default Credential instead of null. FedId below
				// does the same for "fedId".
				return json["credential"] != null ? json["credential"].ToObject<Credential>() : new Credential();
			}
			set
			{
				json["credential"] = JToken.FromObject(value);
			}
		}

		[Browsable(true)]
		public Credential FedId
		{
			get
			{
				return json["fedId"] != null ? json["fedId"].ToObject<Credential>() : new Credential();
			}
			set
			{
				json["fedId"] = JToken.FromObject(value);
			}
		}

		[Browsable(true)]
		public string Account
		{
			// The getter is internal and is used by IsValid. A missing key reads as null.
			internal get
			{
				return (string)json["account"];
			}
			set
			{
				json["account"] = value;
			}
		}

		[Browsable(true)]
		public string Name
		{
			get
			{
				return (string)json["name"];
			}
			set
			{
				json["name"] = value;
			}
		}

		[Browsable(false)]
		public string ClientId
		{
			set
			{
				json["clientId"] = value;
			}
		}

		public int MatchmakingScore
		{
			get
			{
				// Reading this before "mmScore" is set throws, because a missing token cannot be
				// cast to int.
				return (int)json["mmScore"];
			}
			protected set
			{
				json["mmScore"] = value;
			}
		}

		[Browsable(false)]
		public bool IsValid
		{
			get
			{
				// A user counts as valid if either credential is valid or an account name is
				// present.
				return (Credential.IsValid || FedId.IsValid) || (Account != null );
			}
		}

		public DateTime? ControllerConnectTimeout
		{
			set
			{
				// A null value removes the key rather than storing a JSON null, so the timeout is
				// omitted from the user object.
				if (value == null)
				{
					json.Remove("slingshotControllerTimeout");
				}
				else
				{
					json["slingshotControllerTimeout"] = value;
				}
			}
		}

		public RoomUser()
		{
			json = new JObject();
		}

		/// <summary>
		/// credential and fedId are always written, even when they are defaults. customArgs are
		/// applied last, so they can overwrite name, clientId or either credential.
		/// </summary>
		public RoomUser(Credential credential = new Credential(), Credential fedId = new Credential(), string name = null, string clientId = null, 
			Dictionary<string, object> customArgs = null) : this()
		{
			json["credential"] = JToken.FromObject(credential);
			json["fedId"] = JToken.FromObject(fedId);

			if(name != null)
			{
				json["name"] = name;
			}
			if (clientId != null)
			{
				json["clientId"] = clientId;
			}

			if(customArgs != null)
			{
				Update(customArgs);
			}
		}

		public RoomUser(JToken userObj) : this()
		{
			Set(userObj);
		}

		public RoomUser(Session session) : this()
		{
			// The session's RoleInfo is copied in the same way as the JToken constructor above.
			Set(session.RoleInfo);
		}

		public void Update(Dictionary<string, object> roomUser)
		{
			// Each pair replaces its key whole. The JObject overload below merges instead,
			// combining nested objects and, by Json.NET's default, joining arrays.
			foreach (KeyValuePair<string, object> pair in roomUser)
			{
				json[pair.Key] = JToken.FromObject(pair.Value);
			}
		}

		public void Update(JObject roomUser)
		{
			json.Merge(roomUser);
		}

		public void Set(JToken userObj)
		{
			// Only top-level properties are copied, and each overwrites the key of the same name.
			// Keys that userObj lacks keep their current values.
			userObj.Children<JProperty>().ForEach(prop => json[prop.Name] = prop.Value);
		}

		public void SetAttribute(string key, object value)
		{
			json[key] = JToken.FromObject(value);
		}
	}

	public class RoomUserComparer : IEqualityComparer<RoomUser>
	{
		/// <summary>
		/// Two users match when their credentials are equal or, failing that, when their fedIds are
		/// equal. So two users can match on fedId even though their credentials differ.
		/// </summary>
		public bool Equals(RoomUser x, RoomUser y)
		{
			bool sameCredential = Credential.Equals(x.Credential, y.Credential);
			if (sameCredential) return sameCredential;
			return Credential.Equals(x.FedId, y.FedId);
		}

		public int GetHashCode(RoomUser obj)
		{
			// Equality can rest on either the credential or the fedId alone, so only a shared constant stays consistent with Equals.
			return 0;
		}
	}

	public struct RoomInfo
	{
		string _id;
		string _host;
		int _port;

		public RoomInfo(string id, string lobbyHost, int lobbyPort)
		{
			// As in BrowsableKeyValuePair, the fields must be assigned before the setters can be
			// called inside a struct constructor.
			_id = null;
			_host = null;
			_port = 0;
			Id = id;
			LobbyHost = lobbyHost;
			LobbyPort = lobbyPort;
		}

		/// <summary>
		/// The id and lobby address of a room the lobby listed.
		/// </summary>
		public RoomInfo(Room room)
			: this(room.Id, room.LobbyHost, room.LobbyPort)
		{
		}

		[Browsable(true)]
		public string Id
		{
			set
			{
				this._id = value;
			}
		}
		[Browsable(true)]
		public string LobbyHost
		{
			set
			{
				this._host = value;
			}
		}
		[Browsable(true)]
		public int LobbyPort
		{
			set
			{
				this._port = value;
			}
		}
	}
	#endregion UTILITY STRUCTURES
}
