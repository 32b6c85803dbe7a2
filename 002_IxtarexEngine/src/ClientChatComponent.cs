using Ixtarex.OnlinePlatform;

namespace Ixtarex.Engine
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Threading;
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
			if (RoomState != ChatRoomState.NotConnected)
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

		protected void KillListeningTask()
		{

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

			if (ChatMessageReceived != null)
				DispatchEvent(() => ChatMessageReceived(this, message, usernameChanged));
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
