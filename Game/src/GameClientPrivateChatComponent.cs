/*
 * Holds the private-chat state of a user component: the chat components and private chats it
 * keeps, the active chat, pending invite ids, and links to the social and clan components. It
 * exposes two events, one for private-chat events and one for received messages, and a nested
 * response type that carries a status map.
 */
using System;
using System.Collections.Generic;
using Ixtarex.Collections;
using Ixtarex.Engine;
using Ixtarex.OnlinePlatform;
using Ixtarex.Templates;
using Ixtarex.Util;

namespace Game
{
	public class GameClientPrivateChatComponent : UserComponentBase, ISynchronizable
	{
		private List<GameChatComponent> ChatComponents
		{
			get;
			set;
		}

		private List<PrivateChat> PrivateChats
		{
			get;
			set;
		}

		/// <summary>
		/// Only this class can change the active chat; other code can only read it.
		/// </summary>
		public PrivateChat ActiveChat
		{
			get;
			private set;
		}

		public bool CheckForPending
		{
			get;
			set;
		}

		public List<string> PendingInviteIds
		{
			get;
			set;
		}

		public GameSocialComponent socialComponent
		{
			get;
			set;
		}

		public GameClanComponent clanComponent
		{
			get;
			set;
		}

		public event GameClientPrivateChatComponent.PrivateChatEventHandler PrivateChatEvent;

		public event GameClientPrivateChatComponent.ChatMessageReceivedHandler ChatMessageReceived;

		public bool savedChatsLoaded;

		private DateTime LastOnlineStatus;

		public class GetOnlineStatusResponse : UserInterfaceRequestResponse
		{
			/// <summary>
			/// Maps each string key to one boolean status flag.
			/// </summary>
			public Dictionary<string, bool> StatusList;

			private GetOnlineStatusResponse.GetOnlineStatus subStatus;

			public GetOnlineStatusResponse()
			{
			}

			public GetOnlineStatusResponse.GetOnlineStatus SubStatus
			{
				set
				{
				}
			}

			public enum GetOnlineStatus
			{
				Success,
				Failure
			}
		}

		/// <summary>
		/// The usernameChanged flag is passed to handlers together with the sender and the message.
		/// </summary>
		public delegate void ChatMessageReceivedHandler(ClientChatComponent sender, ChatMessage message, bool usernameChanged);

		/// <summary>
		/// Handlers receive the kind of chat event and the name of the room it applies to.
		/// </summary>
		public delegate void PrivateChatEventHandler(PrivateChat.ChatEvent chat_event, string room_name);
	}
}
