using System;
using Newtonsoft.Json;
using Ixtarex.Util;

namespace Ixtarex.OnlinePlatform {
	/// <summary>
	/// This class describes a Chat message and is mainly used for data conversion
	/// </summary>
	public class ChatMessage : IComparable<ChatMessage>, IComparable, ICustomProperties {
		/// <summary>
		/// This value will be sent as the MessageType to the server when sending a message to a group channel
		/// </summary>
		public const ChatApi.MessageType GroupMessageType = ChatApi.MessageType.MESG;
		/// <summary>
		/// This value will be sent as the MessageType to the server when sending a message to a friend using the private chat channel
		/// </summary>
		public const ChatApi.MessageType PrivateMessageType = ChatApi.MessageType.PRIV;
		
		/// <summary>
		/// Internal, so code outside this assembly gets messages only through deserialization or
		/// through this assembly.
		/// </summary>
		internal ChatMessage() {}

		/// <summary>
		/// This property is set by the server. It describes the type of message, and is used to know for instance from which channel the message came from.
		/// </summary>
		[JsonProperty(PropertyName="type")]
		public ChatApi.MessageType MessageType {
			get; set;
		}

		/// <summary>
		/// This property is set by the server. The sender is the user that sent this message. In the case of group and tribe channel, this property should not be null.
		/// Indeed in those situations, this property is used to know who sent the message.
		/// </summary>
		[JsonProperty(PropertyName="sender")]
		public ChatUser Sender {
			get; set;
		}

		/// <summary>
		/// This property is set by the server. It is true if the sender of the message is a moderator of that chat channel, false otherwise.
		/// </summary>
		[JsonProperty(PropertyName="moderator")]
		public bool IsModerator {
			// When "moderator" is missing from the JSON, this stays false.
			get; set;
		}

		/// <summary>
		/// This is the Message as visible to the user. IsHistorical is also used to adapt the message for the end user.
		/// </summary>
		[JsonProperty(PropertyName = "msg")]
		public string Message { get; set; }

		/// <summary>
		/// This is set by the server. Every message has a unique Id that is needed when modifying or deleting a message in chat.
		/// </summary>
		[JsonProperty(PropertyName="id")]
		public string Id {
			get; set;
		}

		/// <summary>
		/// This is set by the server.
		/// </summary>
		[JsonProperty (PropertyName = "sent")]
		public DateTimeOffset DateSent { get; set; }

		/// <summary>
		/// When the message was made: the date the server set.
		/// </summary>
		[JsonIgnore]
		public DateTimeOffset CreationDate { get { return DateSent; } }

		/// <summary>
		/// The sender's nickname as the message carries it.
		/// </summary>
		[JsonIgnore]
		public string Nickname { get { return Sender == null ? null : Sender.Nickname; } }

		/// <summary>
		/// The sender's id: its credential, formatted.
		/// </summary>
		[JsonIgnore]
		public string UserId { get { return Sender == null ? null : Sender.Credential.FormattedCredential; } }
	
		public CustomProperties CustomProperties { get; protected set; }

		/// <summary>
		/// The Original message is the raw message with :emoji1234: tags
		/// </summary>
		public string OriginalMessage { get; }

		public static string OriginalMessageJsonPropertyName { get; }

		/// <summary>
		/// This property is used to know if we should format the message for historical messages. 
		/// Historical messages are used for example for tribe chats. When the server needs to send last messages
		/// to a NEW member, these messages are then considered as Historical. This means that they are recent but old messages.
		/// In such cases Twitter's chat does compress the messages. It was decided that we should indicate some date information
		/// before such messages. 
		/// This means that defaults to false and if you need to receive historical messages (tribe chat) update it to true before adding it to a Chat.
		/// </summary>
		public bool IsHistorical { get; set;}

		private string formattedMessage;
		private string formattedOriginalMessage;
		/// <summary>
		/// Same as message but with Twitter emojis (const.IMAGE emoji string used by Adobe flash player)
		/// </summary>
		public string FormattedMessage {
			get { return formattedMessage; }
		}

		public string FormattedOriginalMessage {
			get { return formattedOriginalMessage; }
		}

        /// <summary>
        /// The result is negated so that an ascending sort puts the newest first. A message sent at
        /// 10:05 compares as -1 against one sent at 10:00, so it comes first. DateTimeOffset
        /// compares UTC instants, so the senders' offsets do not affect the order. Equal times give
        /// 0, and List.Sort may then swap the two messages. A null other throws
        /// NullReferenceException.
        /// </summary>
        public int CompareTo(ChatMessage other)
        {
            // A message without "sent" keeps DateTimeOffset.MinValue and sorts last.
            return -1 * this.DateSent.CompareTo(other.DateSent);
        }

        public int CompareTo(object obj)
        {
            // A null or non-ChatMessage argument becomes null and reaches the typed overload,
            // which throws.
            return CompareTo(obj as ChatMessage);
        }
    }
}
