using Ixtarex.OnlinePlatform;

namespace Ixtarex.Engine
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Threading;
	using System.Threading.Tasks;
    using Ixtarex.Aspects;
    using Ixtarex.Templates;
    using Ixtarex.Util;

    [Component("Online Platform/Social/Client Chat", true)]
    public partial class ClientChatComponent : UserComponentBase, IFastAccess
	{
		#region CONSTRUCTORS

		/// <summary>
		/// Does nothing; room, nickname and language values are set through properties and setters
		/// after construction.
		/// </summary>
		public ClientChatComponent()
		{
		}

		#endregion
		#region PRIVATE VARIABLES

		private SharedTask connectToChatRoomTask;
		private int RetryAttempted;
		private bool needsToReconnectToRoom;
		private CancellationTokenSource tokenUserCanceled = new CancellationTokenSource();

		/// <summary>
		/// The credential the current user joins with; reconnects reuse it.
		/// </summary>
		private Credential Credentials { get; set; }

		#endregion
		#region EXPOSED VARIABLES

		[TemplateIgnore(false)]
		public bool IsPublicRoom { get; protected set; }

		[TemplateIgnore(false)]
		public string ChatRoomName { get; protected set; }

		[TemplateIgnore(false)]
		public bool AutomaticSelfStart { get; protected set; }

		[TemplateIgnore(false)]
		public bool AutomaticSelfStop { get; protected set; }

		[TemplateIgnore(true)]
		public string RoomLanguage { get; protected set; }

		[TemplateIgnore(true)]
		public ChatRoom Room { get; private set; }

		[TemplateIgnore(true)]
		public ChatRoomState RoomState { get; protected set; }

		[TemplateIgnore(true)]
		public ChatUsersManager Users { get; private set; }

		[TemplateIgnore(true)]
		protected ChatUser CurrentUser { get; set; }

		public string DefaultNickname { get; set; }
		public string DefaultLanguage { get; set; }

		/// <summary>
		/// Seconds between two tries to join the room.
		/// </summary>
		public int InitialRetryPeriodSeconds { get; set; } = 5;

		#endregion
		#region EVENTS
		public event EventHandler ChatConnectionError;
		public event EventHandler ChatConnectionSuccess;

		public delegate void ChatRoomJoinedHandler(ClientChatComponent sender, ChatRoom chatRoom, ChatOperationResult result);
		public event ChatRoomJoinedHandler ChatRoomJoined;

		public delegate void ChatMessageReceivedHandler(ClientChatComponent sender, ChatMessage message, bool usernameChanged);
		public event ChatMessageReceivedHandler ChatMessageReceived;
		#endregion



		#region MONOBEHAVIOUR INTEGRATION
		public override void OnStart()
		{
			StartListeningTask();

		}

		public override void OnStop()
		{
			// Leave only if a room is joined or being joined; the retry task is stopped afterwards
			// so it cannot rejoin.
			if (RoomState != ChatRoomState.Idle)
			{
				LeaveChatRoomAsync(CancellationToken.None);
			}

			StopListeningTask();
		}

		protected override void OnDestroy()
		{
			// Runs before OnStop, so the listening task is handled before any room is left.
			KillListeningTask();
			OnStop();
		}

		#endregion
		

		#region FUNCTIONS

		// OnServerReady cannot be used because aspects broke the inheritance chain!!!
		private void ChatComponent_ChatConnectionSuccess(object sender, EventArgs e)
		{
			OnStart();
		}

		// OnClientDisconnected cannot be used because aspects broke the inheritance chain!!!
		private void ChatComponent_ChatConnectionError(object sender, EventArgs e)
		{
			OnStop();
		}

		public override void OnConstantUpdate()
		{
			if (needsToReconnectToRoom && Room != null)
			{
				// Clear the flag before reconnecting so the next update does not start a second
				// reconnect. Name, language, visibility and reconnect key all come from Room, so
				// this waits until Room is set.
				needsToReconnectToRoom = false;
				ConnectToChatRoom(Credentials, Room.Name, Room.Language, Room.IsPublic, Room.ReconnectKey, CancellationToken.None);
			}

			base.OnConstantUpdate();
		}

		public virtual void StartListeningTask()
		{
			// Only one retry task may exist; any earlier one is cancelled first and the retry
			// count starts again from zero.
			StopListeningTask();

			RetryAttempted = 0;
			// Each attempt refreshes the room info from Room when known, otherwise from
			// ChatRoomName and IsPublicRoom.
			connectToChatRoomTask = ExecuteAndValidateConnectionThenRepeatAfter(() =>
			{
				//NOTE: Room can be null the second time
				SetChatRoomInfo(Room==null ? ChatRoomName : Room.Name, Room==null ? IsPublicRoom : Room.IsPublic);
				return ConnectToChatRoomAsync(tokenUserCanceled.Token);
			}, TimeSpan.FromSeconds(InitialRetryPeriodSeconds), "ChatRoomTask");
		}

		public virtual void StopListeningTask()
		{
			RetryAttempted = 0;
			if (connectToChatRoomTask != null)
			{
				connectToChatRoomTask.Cancel();
				tokenUserCanceled.Cancel();
				tokenUserCanceled = new CancellationTokenSource();
				connectToChatRoomTask = null;
			}
		}

		public void RestartListeningTask()
		{
			StopListeningTask();
			StartListeningTask();
		}

		public void SetChatRoomInfo(string roomName, bool isPublic)
		{
			this.ChatRoomName = roomName;
			this.IsPublicRoom = isPublic;
		}

		public void SetCurrentUser(Credential credential, string nickname)
		{
			// Also sets the Credentials that reconnects reuse.
			Credentials = credential;
			CurrentUser = new ChatUser(credential, nickname);
		}

		/// <summary>
		/// Tries the connection until it succeeds or the listening task is stopped, waiting the
		/// period between two tries.
		/// </summary>
		private SharedTask ExecuteAndValidateConnectionThenRepeatAfter(Func<Task<ChatOperationResult>> connect, TimeSpan retryPeriod, string name)
		{
			var task = new SharedTask();
			var ct = task.Token;
			_ = task.TaskFunc(async () =>
			{
				while (!ct.IsCancellationRequested && await connect() != ChatOperationResult.Success)
				{
					RetryAttempted++;
					Log.Info(name + ": try " + RetryAttempted + " failed, next in " + retryPeriod);
					await Task.Delay(retryPeriod, ct);
				}
			});
			return task;
		}

		protected Task<ChatOperationResult> ConnectToChatRoomAsync(CancellationToken ct)
		{
			return ConnectToChatRoom(Credentials, ChatRoomName, RoomLanguage ?? DefaultLanguage, IsPublicRoom, Room?.ReconnectKey, ct);
		}

		/// <summary>
		/// Joins the room through the chat service: a public channel or a private room. The room's
		/// messages then come to ChatMessageReceived.
		/// </summary>
		protected async Task<ChatOperationResult> ConnectToChatRoom(Credential credential, string roomName, string language, bool isPublic, string reconnectKey, CancellationToken ct)
		{
			ChatRoom room = null;
			try
			{
				var chat = Session.GetService<ChatService>();
				room = isPublic ? await chat.JoinChannelAsync(roomName, language, reconnectKey, ct) : await chat.JoinPrivateRoomAsync(roomName, language, reconnectKey, ct);
			}
			catch (Exception e)
			{
				Log.Warning("Could not join the chat room " + roomName + ": " + e.Message);
			}
			var result = room == null ? ChatOperationResult.Failed : ChatOperationResult.Success;
			if (room != null)
			{
				// The room joined anew replaces the one held, which is no longer listened to.
				if (Room != null)
				{
					Room.ChatMessageReceived -= ChatRoom_UsersReceived;
					Room.StopListening();
				}
				Room = room;
				RoomState = ChatRoomState.Listening;
				Users = Users ?? new ChatUsersManager { Users = new SynchronizationFriendlyList<UpdatedUser>() };
				// The room keeps one handler: it syncs the room's users with us, then takes the message.
				room.ChatMessageReceived += ChatRoom_UsersReceived;
				room.StartListening();
			}
			ChatRoomJoined?.Invoke(this, room, result);
			(result == ChatOperationResult.Success ? ChatConnectionSuccess : ChatConnectionError)?.Invoke(this, EventArgs.Empty);
			return result;
		}

		/// <summary>
		/// Stops listening to the room, lets it go (the next join takes ChatRoomName) and leaves the
		/// chat service.
		/// </summary>
		protected async Task LeaveChatRoomAsync(CancellationToken ct)
		{
			if (Room != null)
			{
				Room.ChatMessageReceived -= ChatRoom_UsersReceived;
				Room.StopListening();
				Room = null;
			}
			RoomState = ChatRoomState.Idle;
			await Session.GetService<ChatService>().DisconnectAsync(ct);
		}

		/// <summary>
		/// Tells the listeners of Users that the list changed.
		/// </summary>
		private void NotifyUserChange()
		{
			Notify(Users, nameof(Users));
		}

		/// <summary>
		/// Raises a chat event on the main thread, where its listeners (the UI) run: at once when
		/// already there, else at the main thread's next turn (a room's messages come from its
		/// listening task).
		/// </summary>
		private void DispatchEvent(Action raise)
		{
			PInvokeUtil._PInvokeHelpers.InvokeOnMainThread(this, raise);
		}

		protected void KillListeningTask()
		{

		}
		/// <summary>
		/// Syncs the room's users with us, as a server chat syncs its room's users: each user of the
		/// room (the senders of its messages, this message's included) not known yet joins Users,
		/// flagged IsLocal when it is the current user. The message is then taken.
		/// </summary>
		private void ChatRoom_UsersReceived(ChatRoom sender, ChatMessage message)
		{
			foreach (var roomUser in sender.Users.Users)
			{
				if (Users.Users.Any(x => x.User.Credentials.UniqueID == roomUser.User.Credentials.UniqueID))
					continue;
				roomUser.User.IsLocal = roomUser.User.Credential.Equals(Credentials);
				Users.Users.Add(roomUser);
			}
			ChatRoom_ChatMessageReceived(sender, message);
		}

		private void ChatRoom_ChatMessageReceived(ChatRoom sender, ChatMessage message)
		{
			// Senders are matched by UniqueID, not by nickname, because the nickname can change.
			var user = Users.Users.FirstOrDefault(x => x.User.Credentials.UniqueID == message.UserId);
			// Skip if the sender was not yet synced with us (probably himself or someone that joined at the exact same time)
			if (user == null)
				return;

			// Compare before overwriting so the flag reflects this message.
			var usernameChanged = user.User.Nickname != message.Nickname;
			user.User.Nickname = message.Nickname;

			// The entry is taken out and added back with its new LastMessageDate; listeners are
			// notified once it is back.
			Users.Users.Remove(user);
			user.LastMessageDate = message.CreationDate;
			Users.Users.Add(user);
			NotifyUserChange();

			// The handlers are read again on the main thread: the last one may have left since.
			if (ChatMessageReceived != null)
				DispatchEvent(() => ChatMessageReceived?.Invoke(this, message, usernameChanged));
		}

		private void ChatComponentServer_SocialProfileUpdated(SocialProfileComponent sender, SocialProfile socialProfile)
		{
			// Only a profile from the current session's platform counts, and only an actual
			// nickname change triggers the remote notification.
			if(CurrentUser != null && CurrentUser.Credentials.Session == socialProfile.SocialPlatformType && CurrentUser.Nickname != socialProfile.Nickname)
			{
				CurrentUser.Nickname = socialProfile.Nickname;
				NotifySocialProfileChanged(CurrentUser.Nickname);
			}
		}

		[Remote(RemoteAttribute.Permission.Any, RemoteAttribute.Permission.Client, true, false)]
		private void NotifySocialProfileChanged(string newNickname)
		{
			// Before any room is joined there are no users to rename.
			if(Users == null)
				return;

			foreach(var user in Users.Users)
			{
				// On every side that runs this, only users flagged IsLocal take the new nickname.
				if(user.User.IsLocal)
					user.User.Nickname = newNickname;
			}
		}
		#endregion
		#region FAST ACCESS
				private static new  Dictionary<FastTokenKey, int> __FastAccessMap = new Dictionary<FastTokenKey, int>();
		void IFastAccess.SetFastValue( int token,  int level,  object value )
		{
		}
		#endregion

	}
}
