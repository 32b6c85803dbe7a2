using System;
using System.Collections.Generic;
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
        }

        public event EventHandler OnMessageReceiverInitialized;

        /// <summary>
        /// Stop this instance.
        /// </summary>
        public void Stop()
        {
            // Passing true includes inactive children, so an alerts component under a disabled
            // child is still removed.
            AlertsComponent alert = Manager.gameObject.GetComponentInChildren<AlertsComponent>(true);
            if (alert != null)
            {
                Debugger.Log(Debugger.Level.Info, typeof(MessagingTransport), "Stop", "Connection to " + Transport.ToString() + " will no longer receive alert messages");
                // Unsubscribe before destroying so no alert from it reaches this transport
                // afterwards.
                alert.NewAlert -= MessagingTransport_NewAlert;
                GameObject.Destroy(alert);
            }

            Debugger.Log(Debugger.Level.Info, typeof(MessagingTransport), "Stop", "We will stop watching conection to " + Transport.ToString());
            
            // messaging may be null here; the call is then skipped.
            messaging?.StopWatching();
        }

        private void MessagingTransport_NewAlert(object sender, Alert e)
        {
            var messageList = e.data;

            // Update date and last id are recorded before raising, so handlers see the new
            // position.
            messaging.Info.lastListMessageUpdate = messageList.updateDate;
            messaging.Info.lastMessageId = messageList.lastId;
            
            // Handlers get a new list copied from the updated messages.
            RaiseMessageReceived(new List<Messaging.MessageData>(messageList.Updated));
        }

        public void RaiseMessageReceived(List<Messaging.MessageData> newMessages)
        {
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
            toDelete?.Remove(data.id);
        }
    }
}
