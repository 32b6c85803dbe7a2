/*
 * View objects for chat. ChatMessageVO carries a message's text and sender name, taken either from
 * a platform ChatMessage or from two strings. ChatUserVO holds a chat participant's name, level,
 * avatar, rating and guild alias as public fields. Of the message's values, only OriginalMessage
 * and OriginalSenderName can be read back.
 */
using Game;
using Ixtarex.OnlinePlatform;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Bridges.Social.VO;
using UserInterface.Managers;

namespace UserInterface.Bridges.Chat.VO
{
	public class ChatMessageVO : VariableObject
	{
		private string _id;
		private ChatType _chatType;
		private string _originalMessage;
		private string _formattedMessage;
		private string _senderId;
		private string _senderFedId;
		private string _originalSenderName;
		private string _formattedSenderName;
		private int _senderLevel;
		private string _senderPortrait;
		private string _itemName;
		private LevelRewardData _itemData;

		public string Id { set { } }
		public ChatType ChatType { set { } }
		public string OriginalMessage { get { return _originalMessage; } set { _originalMessage = value; } }
		public string FormattedMessage { set { } }
		public string SenderId { set { } }
		public string SenderFedId { set { } }
		public string OriginalSenderName { get { return _originalSenderName; } set { _originalSenderName = value; } }
		public string FormattedSenderName { set { } }
		public int SenderLevel { set { } }
		public string SenderPortrait { set { } }
		public string ItemName { set { } }
		public GearInstance GearInstance { set { } }
		public LevelRewardData ItemData { set { } }
		public PublicClanInfo ClanInfo { set { } }

		/// <summary>
		/// Copies the platform message's Message and Nickname as they arrive; the formatted values
		/// and the other sender details are not set here.
		/// </summary>
		public ChatMessageVO(ChatMessage message, RootManager Root)
		{
			OriginalMessage = message.Message;
			OriginalSenderName = message.Nickname;
		}

		/// <summary>
		/// A message the game itself brings (a quick-chat message of the player's side): its sender's name and its text.
		/// </summary>
		public ChatMessageVO(string senderName, string message)
		{
			// The strings are stored as given; null or empty text is not checked.
			OriginalMessage = message;
			OriginalSenderName = senderName;
		}
	}

	/// <summary>
	/// Its overloads accept a clan member, a player, a friend or a matcher profile item as the
	/// source.
	/// </summary>
	public class ChatUserVO
	{
		public string FedId;
		public string PlayerName;
		public int PlayerLevel;
		public string Avatar;
		public int BattleRating;
		public string GuildAlias;

		public ChatUserVO()
		{
		}

		public ChatUserVO(ClanMember member)
		{
		}

		public ChatUserVO(PlayerVO player)
		{
		}

		public ChatUserVO(FriendVO player)
		{
		}

		public ChatUserVO(MatcherComponent.MatcherPlayerProfileItem player)
		{
		}
	}
}
