using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using Ixtarex.Logs;
using Newtonsoft.Json.Linq;

namespace Ixtarex.OnlinePlatform
{
    public class Messaging
    {
        private Session session;
        private String transport;

        public class MessageList
        {
            private readonly List<MessageData> messages;

            public List<MessageData> Messages { get; }
            public int Count { get; }

            [DebuggerStepThrough]
            public MessageList() {
            }

            /// <summary>
            /// One message a JSON object of the array, in its order.
            /// </summary>
            [DebuggerStepThrough]
            public MessageList(Messaging messaging, JArray inMessages)
            {
                messages = inMessages.Select(message => new MessageData(messaging, (JObject)message)).ToList();
                Messages = messages;
                Count = messages.Count;
            }

            /// <summary>
            /// An update of the inbox, as a message alert brings it: update_date, last_id and the
            /// updated messages.
            /// </summary>
            [DebuggerStepThrough]
            public MessageList(Messaging messaging, JObject update)
                : this(messaging, (JArray)update["updated"] ?? new JArray())
            {
                updateDate = (DateTime?)update["update_date"] ?? default(DateTime);
                lastId = (string)update["last_id"];
            }

            public DateTime updateDate;
            public string lastId;

            /// <summary>
            /// The messages the update brings.
            /// </summary>
            public List<MessageData> Updated
            {
                get { return Messages; }
            }
        }

        /// <summary>
        /// How far the transport's messages were read: when, and the last message's id.
        /// </summary>
        public class MessagingInfo
        {
            public DateTime lastListMessageUpdate;
            public string lastMessageId;
        }

        public MessagingInfo Info { get; } = new MessagingInfo();

        private static Messaging server;

        /// <summary>
        /// The shared messaging of the game server: the last one made on a game server's session,
        /// else one made at the first ask, until DestroyInstance.
        /// </summary>
        public static Messaging Server
        {
            get { return server ?? (server = new Messaging(null)); }
        }

        /// <summary>
        /// This messaging is no longer the shared server instance: the next ask takes or makes
        /// another.
        /// </summary>
        public void DestroyInstance()
        {
            if (server == this)
                server = null;
        }

        public class MessageData
        {
            private String content;
            private String messageId;
            private String attachment;
            private DateTime creationDate;
            private JObject additionalData;
            private string from;
            private Messaging messaging;
            private String type;

            /// <summary>
            /// Unlike the other properties, this setter is protected, so derived types such as
            /// GiftData can replace the message text.
            /// </summary>
            public string Message { protected set; get; }
            public string Id { private set; get; }
            public string Attachment { private set; get; }
            public DateTime CreationDate { private set; get; }
            public JObject AdditionalData { private set; get; }
            public string From { private set; get; }
            public Messaging Messaging { private set; get; }
            public string Type { private set; get; }
            public bool IsGift { get; }

            /// <summary>
            /// Read from the message service's JSON: id, message, from, type, creation_date,
            /// attachment and data (the additional data); an absent member is left empty.
            /// </summary>
            public MessageData(Messaging messaging, JObject message)
            {
                Messaging = messaging;
                Id = (string)message["id"];
                Message = (string)message["message"];
                From = (string)message["from"];
                Type = (string)message["type"];
                CreationDate = (DateTime?)message["creation_date"] ?? default(DateTime);
                Attachment = (string)message["attachment"];
                AdditionalData = message["data"] as JObject;
            }
        }

        public class GiftData : MessageData
        {
            private List<Gift> giftData;
            private String giftType;

            /// <summary>
            /// The base constructor runs first, so the shared message fields are set before this
            /// body runs.
            /// </summary>
            public GiftData(Messaging messaging, JObject message) : base(messaging, message)
            {
            }

            /// <summary>
            /// Exposed as IReadOnlyList, so callers get no Add or Remove through this property.
            /// </summary>
            public IReadOnlyList<Gift> Gifts { get; }

            public string GiftType { private set; get; }

            private void ReadGifts(JObject body)
            {
            }

            public class Gift
            {
                /// <summary>
                /// Readonly fields are assigned only in the constructor and stay fixed afterwards.
                /// </summary>
                public readonly string Item;
                public readonly int Quantity;

                [DebuggerStepThrough]
                public Gift(string item, int quantity) {
                }

                public bool IsResetGift { get; }
            }

            /// <summary>
            /// This is separate from Gift.IsResetGift, the per-gift flag with the same name.
            /// </summary>
            public bool IsResetGift { get; }
        }

        /// <summary>
        /// The transport defaults to "inbox" when the caller omits it.
        /// </summary>
        [DebuggerStepThrough]
        public Messaging(Session session, string transport = "inbox") {
            this.session = session;
            this.transport = transport;
            if (session != null && session.IsGameServer)
                server = this;
            else if (session != null)
                client = this;
        }

        private static Messaging client;

        /// <summary>
        /// The shared messaging of the client: the last one made on a player's session, else one
        /// made at the first ask.
        /// </summary>
        public static Messaging Client
        {
            get { return client ?? (client = new Messaging(null)); }
        }

        /// <summary>
        /// Starts a listener of the alerts sent to the targets, on this messaging's session.
        /// </summary>
        /// <param name="targets">The users whose alerts are listened to.</param>
        public async Task<AlertListener> StartListening(IEnumerable<Credential> targets)
        {
            if (session == null)
                throw new InvalidOperationException("The messaging has no session to listen on.");
            var listener = new AlertListener(session);
            listener.StartListening(targets);
            return listener;
        }

        /// <summary>
        /// Whether the transport's messages are watched: they are from the start, until StopWatching.
        /// </summary>
        public bool Watching { get; private set; } = true;

        /// <summary>
        /// The transport's messages are no longer watched.
        /// </summary>
        public void StopWatching()
        {
            Watching = false;
        }
    }
}
