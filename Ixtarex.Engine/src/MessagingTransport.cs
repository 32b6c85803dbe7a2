using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.OnlinePlatform;
using Newtonsoft.Json.Linq;

namespace Ixtarex.Engine
{
    /// <summary>
    /// One transport of a session component; alert updates are forwarded as MessageReceived.
    /// </summary>
    public class MessagingTransport
    {
        public bool MessageReceiverInitialized = false;

        public MessagingTransportType Transport { get; private set; }
        public Session Session { get; private set; }
        public MessagingSessionComponent Manager { get; private set; }

        private Messaging messaging;

        private Dictionary<string, bool> toDelete = null;

        public event EventHandler<IEnumerable<Messaging.MessageData>> MessageReceived;

        public MessagingTransport(MessagingSessionComponent manager, MessagingTransportType transport, Session session)
        {
            this.Manager = manager;
            this.Transport = transport;
            this.Session = session;
            this.messaging = new Messaging(session, transport.ToString().ToLowerInvariant());
        }

        private AlertsComponent alerts;

        /// <summary>
        /// Starts receiving: a "message" alert (from the alerts component beside the manager, else
        /// the game's when it listens for this transport's session) brings the transport's new
        /// messages.
        /// </summary>
        public void Start()
        {
            alerts = Manager.GameObject?.AllComponents.OfType<AlertsComponent>().FirstOrDefault()
                ?? (AlertsComponent.Instance != null && AlertsComponent.Instance.Session == Session ? AlertsComponent.Instance : null);
            if (alerts != null)
                alerts.NewAlert += MessagingTransport_NewAlert;
            MessageReceiverInitialized = true;
            OnMessageReceiverInitialized?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Sends a message on this transport to another player (by credential); it lands in
        /// their inbox. Returns the message as the service kept it.
        /// </summary>
        public async System.Threading.Tasks.Task<Messaging.MessageData> SendAsync(Credential to, string message, JObject data = null)
        {
            var request = new FedRequestMessage(OnlineService.Message, "messages/" + Transport.ToString().ToLowerInvariant(), Session) { Method = System.Net.Http.HttpMethod.Post };
            var body = new JObject { { "to", to.FormattedCredential }, { "message", message }, { "type", Transport.ToString().ToLowerInvariant() } };
            if (data != null)
                body["data"] = data;
            request.AddJson(body);
            var response = await Session.Federation.SendAsync(Session, request, System.Threading.CancellationToken.None);
            return new Messaging.MessageData(messaging, (JObject)response.Content);
        }

        /// <summary>
        /// Reads the messages that came after the last one read and raises them as
        /// MessageReceived (when there are any).
        /// </summary>
        public async System.Threading.Tasks.Task<IList<Messaging.MessageData>> ReceiveAsync()
        {
            var messageList = await ReadNewMessagesAsync();

            // Update date and last id are recorded before raising, so handlers see the new
            // position.
            messaging.Info.lastListMessageUpdate = DateTime.UtcNow;
            if (messageList.Count > 0)
            {
                messaging.Info.lastMessageId = messageList[messageList.Count - 1].Id;
                // Handlers get a new list copied from the updated messages.
                RaiseMessageReceived(new List<Messaging.MessageData>(messageList));
            }
            return messageList;
        }

        private readonly HashSet<string> raisedMessageIds = new HashSet<string>();

        /// <summary>
        /// When the inbox was last read.
        /// </summary>
        public DateTime LastUpdate
        {
            get { return messaging.Info.lastListMessageUpdate; }
        }

        public event EventHandler OnMessageReceiverInitialized;

        /// <summary>
        /// Stop this instance.
        /// </summary>
        public void Stop()
        {
            if (alerts != null)
            {
                alerts.NewAlert -= MessagingTransport_NewAlert;
                alerts = null;
            }
            // Passing true includes inactive children, so an alerts component under a disabled
            // child is still removed.
            AlertsComponent alert = Manager.gameObject.GetComponentInChildren<AlertsComponent>(true);
            if (alert != null)
            {
                Ixtarex.Log.Info("Connection to " + Transport.ToString() + " will no longer receive alert messages");
                // Unsubscribe before removing so no alert from it reaches this transport
                // afterwards.
                alert.NewAlert -= MessagingTransport_NewAlert;
                alert.GameObject.RemoveComponent(alert);
            }

            Ixtarex.Log.Info("We will stop watching conection to " + Transport.ToString());
            
            // messaging may be null here; the call is then skipped.
            messaging?.StopWatching();
        }

        private void MessagingTransport_NewAlert(object sender, Alert e)
        {
            // The alerts component delivers every alert of the player: only message alerts bring
            // messages.
            if (!AlertType.Message.Equals(e.Type))
                return;
            var messageList = e.data;

            // Update date and last id are recorded before raising, so handlers see the new
            // position.
            messaging.Info.lastListMessageUpdate = messageList.updateDate;
            messaging.Info.lastMessageId = messageList.lastId;
            
            // Handlers get a new list copied from the updated messages.
            RaiseMessageReceived(new List<Messaging.MessageData>(messageList.Updated));
        }

        /// <summary>
        /// The messages of this transport's inbox that came after the last one read.
        /// </summary>
        private async System.Threading.Tasks.Task<List<Messaging.MessageData>> ReadNewMessagesAsync()
        {
            var request = new FedRequestMessage(OnlineService.Message, "messages/" + Transport.ToString().ToLowerInvariant(), Session);
            if (messaging.Info.lastMessageId != null)
                request.AddQueryParameterString("after", messaging.Info.lastMessageId);
            var response = await Session.Federation.SendAsync(Session, request, System.Threading.CancellationToken.None);
            return ((JArray)response.Content).Select(item => new Messaging.MessageData(messaging, (JObject)item)).ToList();
        }

        public void RaiseMessageReceived(List<Messaging.MessageData> newMessages)
        {
            // Reads started together, or a read and an alert that brings the same messages, raise
            // each message once.
            lock (raisedMessageIds)
                newMessages = newMessages.Where(message => raisedMessageIds.Add(message.Id)).ToList();
            EventHandler<IEnumerable<Messaging.MessageData>> handler = MessageReceived;
            handler?.Invoke(this, newMessages);
        }

        /// <summary>
        /// Removes a message from the list of messages to be deleted automatically.
        /// </summary>
        /// <param name="data">Data.</param>
        public void UnregisterAutoDelete(Messaging.MessageData data)
        {
            // No effect when toDelete is null or the id is not present.
            toDelete?.Remove(data.Id);
        }
    }
}
