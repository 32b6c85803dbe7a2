using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Collections;
using Ixtarex.Logs;
using Ixtarex.OnlinePlatform;
using Ixtarex.Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Ixtarex.OnlinePlatform
{
	/// <summary>
	/// A Chat Room is the central piece of Chat, it allows users to communicate sending messages and receiving them during a session.
	/// </summary>
	/// <remarks>
	/// On the platform the users that participate in a chat room are called "members", and they can be muted 
	/// or kicked so they cannot send messages anymore. Rules are established by Room Admins that have 
	/// permissions to moderate and perform this type actions. This is configurable in the GM portal.
	/// </remarks>
	public class ChatRoom
	{
		/// <summary>
		/// Constant key for returned type when getting messages.
		/// </summary>
		public const string SubType = "_sub_type"; 
		/// <summary>
		/// Value returned for the <see cref="SubType"/> key when message is a regular message.
		/// </summary>
		public const string SubTypeMessage = "Message";
		/// <summary>
		/// Value returned for the <see cref="SubType"/> key when message is a notification.
		/// </summary>
		public const string SubTypeNotification = "Notification";

		/// <summary>
		/// This is used only to uniquely identify this object, for logging purposes.
		/// </summary>
		private static int IdCounter = 0;
		/// <summary>
		/// This value is used only to uniquely identify this object, for logging purposes.
		/// </summary>
		private int InstanceId = IdCounter++;

		/// <summary>
		/// The maximum number of characters any message to this room can have.
		/// </summary>
		public const int MaxCharactersInMessage = 256;

		/// <summary>
		/// The category used when logging from this room.
		/// </summary>
		public string LogCategory {
			get { return "ChatRoom"; }
		}

		/// <summary>
		/// The channel used when logging from this room, unique for each instance.
		/// </summary>
		public string LogChannel {
			// Each instance takes the next value of the static counter when it is constructed, so
			// the first room logs on channel "0", the second on "1", and so on.
			get { return this.InstanceId.ToString (); }
		}

		private Session session;

		[SerializeIgnore]
		public Session Session { 
			set { this.session = value; }
		}

		private Uri commandUri;

		/// <summary>
		/// URI used for sending messages to this room.
		/// </summary>
		[JsonProperty(PropertyName = "cmd_url")]
		public Uri CommandUri {
			get { return this.commandUri; }
			// Json.NET can still fill this private setter during deserialization because the
			// property carries a JsonProperty attribute.
			private set { this.commandUri = value; }
		}

		private Uri listenUri;

		/// <summary>
		/// URI used for listening messages from this room, listen for chat events.
		/// </summary>
		[JsonProperty(PropertyName = "listen_url")]
		public Uri ListenUri {
			get { return this.listenUri; }
			private set { this.listenUri = value; }
		}

		private string status;

		/// <summary>
		/// The status for the user in this room, it might be enabled or kicked.
		/// </summary>
		/// <remarks>
		/// If access to a room was gained successfully, then this status will always be enabled, but 
		/// in sub-sequent requests to get info about the room, the status might change due to administrator 
		/// adding or removing restrictions to the user/room.
		/// </remarks>
		[JsonProperty(PropertyName = "status")]
		public string Status {
			get { return this.status; }
			private set { this.status = value; }
		}

		/// <summary>
		/// Whether the status of this user is kicked.
		/// </summary>
		/// <remarks>
		/// This status is assigned from server administrators using the GM portal. It's used to determine that the user who created is room is 
		/// somehow restricted for participation. If a user is kicked, he cannot send or receive messages.
		/// In this particular case, a new room must be created after the kick has expired.
		/// </remarks>
		/// <seealso cref="IsMuted"/>
		public bool IsKicked {
			// A null status, before any room info is parsed, reads as not kicked. The comparison
			// ignores case, so "KICKED" and "kicked" both match.
			get { return this.status != null && this.status.Equals (ChatRoom_Status.Kicked, StringComparison.OrdinalIgnoreCase); }
		}

		/// <summary>
		/// Whether this user is muted.
		/// </summary>
		/// <remarks>
		/// This status is assigned from server administrators using the GM portal. It's used to determine that the user who created is room is 
		/// somehow  restricted for sending messages. If a user is muted, he cannot send messages, yet he can still listen to new messages 
		/// from others users.
		/// </remarks>
		/// <seealso cref="IsKicked"/>
		public bool IsMuted {
			// Kicked and muted come from the same single status string, so at most one of the two
			// can be true at a time.
			get { return this.status != null && this.status.Equals (ChatRoom_Status.Muted, StringComparison.OrdinalIgnoreCase); }
		}

		private int maxSendQuotaPerPeriod;

		/// <summary>
		/// The max number of messages that can be sent without the room restarting, as configured for this room in the GM portal.
		/// </summary>
		[JsonProperty (PropertyName="send_quota")]
		[SerializeIgnore]
		public int MaxSendQuotaPerPeriod {
			get { return this.maxSendQuotaPerPeriod; }
			internal set { this.maxSendQuotaPerPeriod = value; }
		}

		private int sendQuotaPeriodInSeconds;

		/// <summary>
		/// The amount of time that should be waiting and allow for sending new messages.
		/// </summary>
		[SerializeIgnore]
		[JsonProperty (PropertyName="quota_period")]
		public int SendQuotaPeriodInSeconds {
			get { return this.sendQuotaPeriodInSeconds; }
			internal set { this.sendQuotaPeriodInSeconds = value; }
		}

		private string reconnectKey;

		/// <summary>
		/// The reconnection key that identified this room.
		/// </summary>
		[JsonProperty (PropertyName="reconnect_key")]
		[SerializeIgnore]
		public string ReconnectKey {
			get { return this.reconnectKey; }
			internal set { this.reconnectKey = value; }
		}

		private ChannelType channelType;

		[SerializeIgnore]
		public ChannelType ChannelType {
			get { return this.channelType; }
			internal set { this.channelType = value; }
		}

		private bool automaticSelfStart;

		/// <summary>
		/// Whether the server chat that owns this room started it on its own (its self start); the
		/// chat components bound to the room mirror it. Nothing sets it yet, so it reads false.
		/// </summary>
		[SerializeIgnore]
		public bool AutomaticSelfStart {
			get { return this.automaticSelfStart; }
			internal set { this.automaticSelfStart = value; }
		}

		/// <summary>
		/// The room's name: its channel's.
		/// </summary>
		[JsonIgnore]
		public string Name {
			get { return ChannelName; }
		}

		/// <summary>
		/// A public channel, not a private room.
		/// </summary>
		[JsonIgnore]
		public bool IsPublic {
			get { return channelType == ChannelType.Channel; }
		}

		private int currentNumberOfMembers;

		/// <summary>
		/// Number of participants in this room.
		/// </summary>
		[JsonProperty (PropertyName="num_members")]
		public int CurrentNumberOfMembers {
			get { return this.currentNumberOfMembers; }
			protected set { this.currentNumberOfMembers = value; }
		}

		private string messageOfTheDay;

		/// <summary>
		/// Message of the day for this room.
		/// </summary>
		/// <remarks>
		/// When a user enters a room this is the first message he will recieve with general information about this channel/room, 
		/// an example the <c>rules</c> of communication or something else.
		/// </remarks>
		[JsonProperty (PropertyName="motd")]
		public string MessageOfTheDay {
			get { return this.messageOfTheDay; }
			protected set { this.messageOfTheDay = value; }
		}

		private string language;

		/// <summary>
		/// The language for that is being used in this chat room.
		/// </summary>
		public string Language {
			get { return this.language; }
			protected set { this.language = value; }
		}

		private string channelName;

		/// <summary>
		/// The name of this chat room, in the context of <see cref="Session"/>.
		/// </summary>
		public string ChannelName {
			get { return this.channelName; }
			protected internal set { this.channelName = value; }
		}

		/// <summary>
		/// The date and time obtained from the http reponse headers when creating this chat room.
		/// </summary>
		public DateTimeOffset ConnectedAt {
			set { this.connectedAt = value; }
		}

		/// <summary>
		/// The number of failed attempts in POST Message that will result in a regeneration of the EOL character.
		/// </summary>
		public int EndOfLineMaxFailedAttempts {
			set { this.endOfLineMaxFailedAttempts = value; }
		}

		/// <summary>
		/// Whether this room is reading data from server, waiting for messages.
		/// </summary>
		[SerializeIgnore]
		public bool Listening {
			get { return this.listening; }
			private set { this.listening = value; }
		}

		/// <summary>
		/// The room's state: listening while it reads the server, else idle.
		/// </summary>
		[SerializeIgnore]
		public ChatRoomState State {
			get { return this.Listening ? ChatRoomState.Listening : ChatRoomState.Idle; }
		}

		/// <summary>
		/// Only keys that are present overwrite the current values. Absent keys leave earlier
		/// values in place, except "status", which always gets a value.
		/// </summary>
		private void ParseRoomInfo(JObject roomInfo) {
			if (roomInfo.ContainsKey ("cmd_url")) {
				// A JSON null casts to a null string and makes the Uri constructor throw
				// ArgumentNullException. A relative or malformed address throws
				// UriFormatException.
				this.CommandUri = new Uri((string)roomInfo["cmd_url"]);
			}

			if (roomInfo.ContainsKey ("listen_url")) {
				this.ListenUri = new Uri((string)roomInfo["listen_url"]);
			}

			if (roomInfo.ContainsKey ("status")) {
				this.Status = (string)roomInfo["status"];
			} else {
				// A response without "status" counts as enabled. Re-parsing such a response
				// therefore clears an earlier kicked or muted state.
				this.Status = ChatRoom_Status.Enabled;
			}

			if (roomInfo.ContainsKey ("send_quota")) {
				// The explicit int cast throws if the value is JSON null or not numeric. When the
				// key is absent the quota stays at 0.
				this.MaxSendQuotaPerPeriod = (int)roomInfo["send_quota"];
			}

			if (roomInfo.ContainsKey ("quota_period")) {
				this.SendQuotaPeriodInSeconds = (int)roomInfo["quota_period"];
			}

			if (roomInfo.ContainsKey ("reconnect_key")) {
				this.ReconnectKey = (string)roomInfo["reconnect_key"];
			}

			if (roomInfo.ContainsKey ("num_members")) {
				this.CurrentNumberOfMembers = (int)roomInfo["num_members"];
			}

			if (roomInfo.ContainsKey ("motd")) {
				this.MessageOfTheDay = (string)roomInfo["motd"];
			}

		}

		private void ParseMessage(JObject message) {
			JObject sender = (JObject)message["sender"];
			var chatMessage = new ChatMessage {
				MessageType = message.Value<string> ("type") == null ? ChatMessage.GroupMessageType : message["type"].ToObject<ChatApi.MessageType> (),
				Message = (string)message["msg"],
				Id = (string)message["id"],
				DateSent = (DateTimeOffset?)message["sent"] ?? DateTimeOffset.UtcNow,
				IsModerator = message.Value<bool?> ("moderator") ?? false,
				Sender = sender == null ? null : new ChatUser { Credential = new Credential ((string)sender["credential"]), Nickname = (string)sender["nickname"] },
			};
			// The oldest message goes once MaxMessages are kept.
			this.chatMessages.Add (chatMessage);
			while (this.chatMessages.Count > MaxMessages)
				this.chatMessages.Remove (this.chatMessages.Max);
			this.chatMessageReceivedHandler?.Invoke (this, chatMessage);
		}
		/// <summary>
		/// Outside code can only set this, through ConnectedAt. MergeRooms is the only place it is
		/// copied from another room.
		/// </summary>
		private DateTimeOffset connectedAt;
		/// <summary>
		/// MergeRooms does not copy this value, so a merged room keeps its own.
		/// </summary>
		private int endOfLineMaxFailedAttempts;

		private CancellationTokenSource listeningCancellationSource;
		/// <summary>
		/// Starts false; StartListening sets it, StopListening (or a listen that fails) sets it back to false.
		/// </summary>
		private bool listening = false;

		public delegate void ChatMessageReceivedDelegate(ChatRoom sender, ChatMessage message);

		private ChatMessageReceivedDelegate chatMessageReceivedHandler;
		/// <summary>
		/// Only one handler is kept. Each subscription replaces the previous one, so the most
		/// recent subscriber is the only one notified.
		/// </summary>
		public event ChatMessageReceivedDelegate ChatMessageReceived{
			add {
				this.chatMessageReceivedHandler = null;
				this.chatMessageReceivedHandler = value;
			}
			remove {
				// Removing a handler other than the current one does nothing.
				if (this.chatMessageReceivedHandler == value) {
					this.chatMessageReceivedHandler = null;
				}
			}
		}

		public delegate void ChangedHandler(ChatRoom sender);
		/// <summary>
		/// Occurs when room information changes. This is usually the case when some user restriction data changes - muted or kicked.
		/// </summary>
		public event ChangedHandler Changed;

		/// <summary>
		/// The max number of messages to keep in memory.
		/// </summary>
		/// <note type="implementnote">
		/// The cap number is rather arbitrary to allow us to have a place in memory to store messages,
		/// at max a place to store 100 messages occupies 51,200 bytes.
		/// </note>
		public const int MaxMessages = 100;
		/// <summary>
		/// The ordered set of messages received in this room.
		/// </summary>
		protected Ixtarex.Collections.SortedSet<ChatMessage> chatMessages = new Ixtarex.Collections.SortedSet<ChatMessage>();

		/// <summary>
		/// Enumerates all messages recieved in this room, not including the, possibly not <c>sent</c> messages here.
		/// </summary>
		public IEnumerable<ChatMessage> ChatMessages {
			get { return this.chatMessages; }
		}


		/// <summary>
		/// Initializes a new instance of the <see cref="Ixtarex.OnlinePlatform.ChatRoom"/> class.
		/// </summary>
		/// <remarks>
		/// This public constructor exists only so the <see cref="Ixtarex.Util"/> serializer 
		/// can deserialize properties from a JSON object. It should never be used for other ends.
		/// 
		/// Use <see cref="Ixtarex.OnlinePlatform.ChatRoom"/> direct constructor instead.
		/// </remarks>
		internal ChatRoom ()
		{
		}


		/// <summary>
		/// Initializes a new instance of the <see cref="Ixtarex.OnlinePlatform.ChatRoom"/> class.
		/// </summary>
		/// <param name="data">Room info received from FED Server.</param>
		/// <param name="channelType">Channel type configured for this server.</param>
		/// <param name="channelName">The of the room that was created in <see cref="Session.CreateRoomAsync"/>.</param>
		/*
		 * "cmd_url" - url for sending messages to the room
		 * "listen_url" - url for listening to messages from the room
		 * "status" - the client’s status in the room: "enabled", "kicked", "suspended"
		 * if the status is "kicked" this user cannot talk in the room anymore, and they need to be moved to another room
		 * if the status is "suspended" this client can only listen to the messages from the room, until the user is unsuspended
		 * "send_quota" - number of messages that can be sent per period of time
		 * "quota_period" - time for the above number
		 * "reconnect_key" - the room reconnect key, for “in game reconnect”
		 * "num_members" - the number of users on this instance
		 * "motd" - room message of the day, typically the rules
		 */
		internal ChatRoom (Session session, DateTimeOffset connectedAt, JObject data, ChannelType channelType, string channelName, string language)
		{
			// The session goes straight to the field because the Session property has a setter
			// only.
			this.session = session;
			this.ConnectedAt = connectedAt;

			this.ChannelType = channelType;
			this.ChannelName = channelName;
			this.Language = language;

			// Runs after the channel fields are set. Server values that are present override the
			// defaults left by the field initializers.
			this.ParseRoomInfo (data);
		}

		/// <summary>
		/// Stops listening to this chat room, parallel http requests used to listen to messages are terminated immediately.
		/// </summary>
		public void StopListening ()
		{
			// Cancelling ends any in-flight listen requests that observe this token. When nothing
			// is listening, the source is null and only the flags are reset, so repeated calls are
			// harmless.
			if (this.listeningCancellationSource != null) {
				this.listeningCancellationSource.Cancel ();
			}
			this.listeningCancellationSource = null;
			this.Listening = false;
		}

		/// <summary>
		/// Starts listening to this chat room: the listen URI is read again and again until <see cref="StopListening"/>,
		/// each message read raising <see cref="ChatMessageReceived"/> on the caller's context.
		/// </summary>
		public void StartListening ()
		{
			StopListening ();
			this.listeningCancellationSource = new CancellationTokenSource ();
			this.Listening = true;
			_ = ListenAsync (this.listeningCancellationSource.Token);
		}

		private async Task ListenAsync (CancellationToken ct)
		{
			try {
				while (!ct.IsCancellationRequested) {
					JsonResponse response = await this.session.Federation.SendAsync (this.session, new FedRequestMessage (HttpMethod.Get, this.ListenUri.ToString ()), ct);
					foreach (JObject message in (JArray)response.ContentAsJObject["messages"] ?? new JArray ())
						ParseMessage (message);
				}
			} catch (Exception e) when (!ct.IsCancellationRequested) {
				Log.Warning ("ChatRoom " + this.LogChannel + " stopped listening: " + e.Message, LogCategory);
				this.Listening = false;
			} catch (OperationCanceledException) {
			}
		}

		/// <summary>
		/// Sends a message to this chat room through its command URI, with the custom parameters beside it.
		/// </summary>
		/// <returns>Whether the room took the message.</returns>
		public async Task<bool> SendMessageAsync (string message, CustomProperties customParams = null, CancellationToken ct = default(CancellationToken))
		{
			var request = new FedRequestMessage (HttpMethod.Post, this.CommandUri.ToString ());
			request.AddField ("type", ChatMessage.GroupMessageType.ToString ());
			request.AddField ("msg", message);
			foreach (var param in customParams ?? new CustomProperties ())
				request.AddField (param.Key, param.Value);
			try {
				await this.session.Federation.SendAsync (this.session, request, ct);
				return true;
			} catch (RequestException e) {
				Log.Warning ("ChatRoom " + this.LogChannel + " could not send: " + e.Message, LogCategory);
				return false;
			}
		}

		/// <summary>
		/// Clears the log this chat room by deleting all cached chat messages. No messages will be deleted on the server.
		/// </summary>
		/// <remarks>
		/// Do not confuse this method with muting or kicking users from a ChatRoom. This method only clears the 
		/// log of messages available in the user's code, no more.
		/// </remarks>
		public void ClearMessages ()
		{
			// Only the local set is emptied. MergeRooms shares this set by reference, so clearing
			// it also empties the set held by the room it was merged with.
			this.chatMessages.Clear ();
		}

		/// <summary>
		/// Merges the registed parameters from the provided room to this instance. Data saved in the parameter room will be copied over to the current instance.
		/// </summary>
		/// <remarks>
		/// This is used when room is recreated, and a new room object is forged (when a user reconnects or the room expires). 
		/// This only performs a shallow copy of the data in the rooms, this means that messages objects are all copyied by reference. Modifications to 
		/// cached messages/users could create strange behaviors.
		/// </remarks>
		/// <param name="oldRoom">Old room.</param>
		public void MergeRoomsFromDisconnection(ChatRoom oldRoom)
		{
			this.MergeRooms (oldRoom);
		}

		/// <summary>
		/// Copy elements of the current chat room instance to a new one, used when a room is recreated after disconnection.
		/// </summary>
		/// <param name="room">Room to copy from.</param>
		private void MergeRooms(ChatRoom room) {
			// Fields are copied directly, bypassing the setters. Values this instance parsed from
			// its own server data are kept; the old room's values fill only those left unset.
			this.commandUri = this.commandUri ?? room.commandUri;
			this.listenUri = this.listenUri ?? room.listenUri;
			this.status = this.status ?? room.status;
			this.maxSendQuotaPerPeriod = this.maxSendQuotaPerPeriod != 0 ? this.maxSendQuotaPerPeriod : room.maxSendQuotaPerPeriod;
			this.sendQuotaPeriodInSeconds = this.sendQuotaPeriodInSeconds != 0 ? this.sendQuotaPeriodInSeconds : room.sendQuotaPeriodInSeconds;
			this.reconnectKey = this.reconnectKey ?? room.reconnectKey;
			this.currentNumberOfMembers = this.currentNumberOfMembers != 0 ? this.currentNumberOfMembers : room.currentNumberOfMembers;
			this.messageOfTheDay = this.messageOfTheDay ?? room.messageOfTheDay;
			this.language = this.language ?? room.language;

			this.channelName = room.channelName;
			this.connectedAt = room.connectedAt;

			this.channelType = room.channelType;
			// This is the same set object, not a copy. Messages added through either room appear
			// in both. The session, listening state, token source and message handler are not
			// taken from the old room.
			this.chatMessages = room.chatMessages;
		}
	}
}
