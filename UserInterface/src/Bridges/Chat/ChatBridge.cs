/*
 * Turns incoming chat from two sources into one event for the UI: a global chat component found
 * under the world root, and the quick-chat feed of the root's multiplayer component. The
 * constructor looks up both sources and subscribes to each one it finds, and Destroy unsubscribes
 * the same handlers, so the two must stay matched. Global messages are wrapped in ChatMessageVO,
 * appended to GlobalChatMessages and then raised through ChatMessageReceived. Quick-chat messages
 * are localized and raised the same way but are not stored. Outgoing global text goes back through
 * the same component, and the lobby message list can be rendered as HTML history.
 */
using Game;
using Ixtarex.Engine;
using Ixtarex.OnlinePlatform;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using UserInterface.Bridges.Chat.VO;
using UserInterface.Bridges.PlayerProfile.VO;

namespace UserInterface.Bridges.Chat
{
	/// <summary>
	/// Instance returns null rather than throwing when the root manager is absent, when no bridge
	/// is registered for this type, or when the registered object is not a ChatBridge, so callers
	/// need a null check.
	/// </summary>
	public class ChatBridge : Bridge
	{
		/// <summary>
		/// The bridge the UI root registered for this type.
		/// </summary>
		public static ChatBridge Instance { get { return UserInterface.Managers.RootManager.Instance?.BridgesByType.GetValueOrDefault(typeof(ChatBridge)) as ChatBridge; } }

		public delegate void ChatRoomHandler(ChatBridge sender, ChatRoom chatRoom, ChatOperationResult result);

		/// <summary>
		/// Signature of ChatMessageReceived; the tab tells the UI where to place the message, and
		/// both handlers in this class pass ChatTab.General.
		/// </summary>
		public delegate void ChatMessageHandler(ChatBridge sender, ChatMessageVO message, ChatTab tab);

		public delegate void ChatWarningEventHandler(ChatBridge sender, string message);

		/// <summary>
		/// This is a plain public field rather than an event, so assigning it with = replaces every
		/// earlier subscriber, and any holder of the bridge can invoke it.
		/// </summary>
		public delegate void PrivateChatEventHandler(PrivateChat.ChatEvent chatEvent, string room_name, string fed_id);

		/// <summary>
		/// Both limits (16 for names, 28 for messages) are exposed through
		/// MinimizedNameChatMaxChars and MinimizedMsgChatMaxChars; no code in this class truncates
		/// text with them.
		/// </summary>
		private const int MINIMIZED_NAME_CHAT_MAX_CHARS = 16;

		private const int MINIMIZED_MSG_CHAT_MAX_CHARS = 28;

		/// <summary>
		/// Backing delegate for RoomJoined; the custom add and remove accessors combine handlers
		/// into it and remove them from it directly.
		/// </summary>
		private ChatRoomHandler roomJoined;

		/// <summary>
		/// Backing delegate for ChatMessageReceived; it is raised with ?.Invoke, so when there are
		/// no subscribers a message is dropped after any storing step.
		/// </summary>
		private ChatMessageHandler chatMessageReceived;

		public PrivateChatEventHandler PrivateChatEventReceived;

		/// <summary>
		/// Looked up once in the constructor and left null when none exists under the root; Destroy
		/// uses this same reference to unsubscribe.
		/// </summary>
		public GameGlobalChatComponent GlobalChatComponent;

		public GameRecruitmentChatComponent RecruitmentChatComponent;

		public GameClanChatComponent GuildChatComponent;

		public GameGuildwarChatComponent GuildwarChatComponent;

		public GameCoopChatComponent CoopChatComponent;

		public GameCoopLFGChatComponent CoopLFGChatComponent;

		public GameMobaLFGChatComponent MobaLFGChatComponent;

		private ChatGameMode chatGameMode;

		public List<ChatUserVO> GlobalChatUsers;

		public List<ChatUserVO> GuildUsers;

		public List<ChatUserVO> LobbyUsers;

		public List<ChatUserVO> CoopLFGUsers;

		public List<ChatUserVO> MobaLFGUsers;

		/// <summary>
		/// Created in the constructor; nothing in this class removes entries, so the list grows by
		/// one per global message for the bridge's whole life.
		/// </summary>
		public List<ChatMessageVO> GlobalChatMessages;

		public List<ChatMessageVO> RecruitmentChatMessages;

		public List<ChatMessageVO> GuildChatMessages;

		public List<ChatMessageVO> GuildwarEvents;

		public List<ChatMessageVO> PrivateChatMessages;

		/// <summary>
		/// The constructor leaves this list null; GetChatHistoryHtmlText treats null as an empty
		/// history.
		/// </summary>
		public List<ChatMessageVO> LobbyChatMessages;

		public List<ChatMessageVO> CoopLFGChatMessages;

		public List<ChatMessageVO> MobaLFGChatMessages;

		public event ChatRoomHandler RoomJoined
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add
			{
				this.roomJoined += value;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{
				this.roomJoined -= value;
			}
		}

		public event ChatMessageHandler ChatMessageReceived
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add
			{
				this.chatMessageReceived += value;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{
				this.chatMessageReceived -= value;
			}
		}

		public ChatGameMode ChatGameMode
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.chatGameMode = value;
			}
		}

		public int MinimizedMsgChatMaxChars
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return MINIMIZED_MSG_CHAT_MAX_CHARS;
			}
		}

		public int MinimizedNameChatMaxChars
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return MINIMIZED_NAME_CHAT_MAX_CHARS;
			}
		}

		public ChatRoom GlobalChatRoom
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		public ChatRoom RecruitmentChatRoom
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		public ChatRoom GuildChatRoom
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		public ChatRoom PrivateChatRoom
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		public ChatRoom GuildwarEventsRoom
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		public ChatRoom LobbyChatRoom
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		public ChatRoom CoopLFGChatRoom
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		public ChatRoom MobaLFGChatRoom
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		public bool savedChatsLoaded
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		/// <summary>
		/// The match of the level, whose quick-chat messages of the player's side the bridge hears.
		/// </summary>
		private MultiplayerComponent multiplayerComponent;

		/// <summary>
		/// Listens to the player's global chat, the first in the world (the loaded level is a child of its root), and to the
		/// quick chat of the level's match.
		/// </summary>
		public ChatBridge()
		{
			// The list is created before subscribing so the global handler can append from the
			// very first message.
			GlobalChatMessages = new List<ChatMessageVO>();
			// FirstOrDefault yields null when the search finds nothing, which the check below
			// covers; if the first result were some other type, the explicit cast would throw.
			GlobalChatComponent = (GameGlobalChatComponent)GameApplication.Instance.World.Root.GetComponentsInChildren(typeof(GameGlobalChatComponent), false).Cast<object>().FirstOrDefault();
			if (GlobalChatComponent != null)
				GlobalChatComponent.ChatMessageReceived += GlobalChatMessageReceivedHandler;
			// Kept in a field because Destroy needs this same instance to remove the quick-chat
			// handler.
			multiplayerComponent = GameApplication.Instance.World.Root.GetComponent<MultiplayerComponent>(true);
			if (multiplayerComponent != null)
				multiplayerComponent.OnQuickChatMessageReceived += QuickChatMessageReceivedHandler;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void Destroy()
		{
			// Each handler subscribed in the constructor is removed here; without this, the
			// components keep a reference to the bridge and keep calling its handlers after it is
			// destroyed.
			if (GlobalChatComponent != null)
				GlobalChatComponent.ChatMessageReceived -= GlobalChatMessageReceivedHandler;
			if (multiplayerComponent != null)
				multiplayerComponent.OnQuickChatMessageReceived -= QuickChatMessageReceivedHandler;
		}

		/// <summary>
		/// A quick-chat message of the player's side is a chat message: its sender's name and the text of its string id.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void QuickChatMessageReceivedHandler(object sender, MultiplayerComponent.ChatMessageInfo message)
		{
			// The message carries a string id rather than text, so the displayed text is looked up
			// through LocalizationManager. Unlike a global message, it is not added to any list,
			// so it never appears in stored history.
			ChatMessageVO messageVO = new ChatMessageVO(message.Sender.PlayerName, UserInterface.Managers.LocalizationManager.GetString(message.MessageId));
			// Raised on the General tab, the same tab global chat uses, so both feeds share one
			// view.
			chatMessageReceived?.Invoke(this, messageVO, ChatTab.General);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnChatBridgeChatWarningReceived(ClientChatComponent sender, string message)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void RoomJoinedHandler(ClientChatComponent sender, ChatRoom chatRoom, ChatOperationResult result)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void RecruitmentChatMessageReceivedHandler(ClientChatComponent sender, ChatMessage message, bool usernameChanged)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void GlobalChatMessageReceivedHandler(ClientChatComponent sender, ChatMessage message, bool usernameChanged)
		{
			// The usernameChanged flag is not used; only the message and the bridge's Root go into
			// the view object.
			ChatMessageVO messageVO = new ChatMessageVO(message, Root);
			// The message is stored before the event fires, so a subscriber that reads
			// GlobalChatMessages in its handler already sees it.
			GlobalChatMessages.Add(messageVO);
			chatMessageReceived?.Invoke(this, messageVO, ChatTab.General);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void GuildChatMessageReceivedHandler(ClientChatComponent sender, ChatMessage message, bool usernameChanged)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void GuildwarChatMessageReceivedHandler(ClientChatComponent sender, ChatMessage message, bool usernameChanged)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void PrivateChatMessageReceivedHandler(ClientChatComponent sender, ChatMessage message, bool usernameChanged)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnPrivateChatEvent(PrivateChat.ChatEvent chat_event, string room_name)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void CoopChatMessageReceivedHandler(ClientChatComponent sender, ChatMessage message, bool usernameChanged)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void CoopLFGChatMessageReceivedHandler(ClientChatComponent sender, ChatMessage message, bool usernameChanged)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void MobaLFGChatMessageReceivedHandler(ClientChatComponent sender, ChatMessage message, bool usernameChanged)
		{
		}

		/// <summary>
		/// The lobby's chat as html text: one line a message, its sender's name in bold (empty
		/// while the lobby has no messages).
		/// </summary>
		public string GetChatHistoryHtmlText()
		{
			// Each message becomes "<b>name</b>: text", and lines are joined with "<br/>". For
			// senders P1 and P2 saying "hi" and "ok", the result is "<b>P1</b>: hi<br/><b>P2</b>:
			// ok". An empty list also yields an empty string, since Join over no items returns "".
			return LobbyChatMessages == null ? string.Empty : string.Join("<br/>", LobbyChatMessages.Select(message => "<b>" + message.OriginalSenderName + "</b>: " + message.OriginalMessage));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void RefreshChatMessages()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void RefreshGuildChatUsers()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void RefreshLobbyChatUsers()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void RefreshGlobalChatMessages()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void RefreshRecruitmentChatMessages()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void RefreshGuildwarEvents()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void RefreshGuildChatMessages()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void RefreshLobbyChatMessages()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void RefreshCoopLFGChatMessages()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void RefreshMobaLFGChatMessages()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SendMessageToGlobalChat(string message)
		{
			// There is no null check here: sending needs GlobalChatComponent to have been found in
			// the constructor, or this throws NullReferenceException.
			GlobalChatComponent.OnSendMessage(message);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SendMessageToRecruitmentChat(string message)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SendMessageToPrivateChat(string message)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SendMessageToGuildChat(string message)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SendMessageToGuildwarChat(string message)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SendMessageToLobby(string message)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SendMessageToCoopLFGChat(string message)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SendMessageToMobaLFGChat(string message)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SendHello()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SendBye()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void GetPrivateChannelRequest(int index, Action<ChatUserVO> callback)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void InviteToPrivateChat(string fedID)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SwitchToChatByID(string fedID)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void StopPrivateChat(string fedID)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ProcessPendingPrivateChatMessages()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void LoadSavedChats()
		{
		}
	}
}
