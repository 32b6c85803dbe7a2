using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.OnlinePlatform;

namespace Ixtarex.Engine
{
    /// <summary>
    /// A player's messaging: one transport a transport type, opened once the player's session is
    /// there; the messages each transport receives are raised as MessageReceived.
    /// </summary>
    [Ixtarex.Engine.Component("Online Platform/Social/Messaging Session Manager", true)]
    public class MessagingSessionComponent : MessagingBaseComponent
    {
        /// <summary>
        /// Keyed by transport type, so each type has at most one transport.
        /// </summary>
        protected Dictionary<MessagingTransportType, MessagingTransport> handlers;

        /// <summary>
        /// The messages any transport of this player received.
        /// </summary>
        public event EventHandler<IEnumerable<Messaging.MessageData>> MessageReceived;

        public MessagingSessionComponent() { this.allowMultipleInstances = true; }

        /// <summary>
        /// The open transports (none before the session).
        /// </summary>
        public IEnumerable<MessagingTransport> Transports
        {
            get { return handlers == null ? Enumerable.Empty<MessagingTransport>() : handlers.Values; }
        }

        /// <summary>
        /// The transport of that type, or null before the session.
        /// </summary>
        public MessagingTransport GetTransport(MessagingTransportType type)
        {
            MessagingTransport transport = null;
            handlers?.TryGetValue(type, out transport);
            return transport;
        }

        protected override void Init()
        {
            base.Init();
            Status = MessagingState.Connecting;
            handlers = new Dictionary<MessagingTransportType, MessagingTransport>();
            foreach (MessagingTransportType type in Enum.GetValues(typeof(MessagingTransportType)))
            {
                var transport = new MessagingTransport(this, type, Session);
                transport.MessageReceived += Transport_MessageReceived;
                handlers[type] = transport;
                transport.Start();
            }
            InitServerReceivers();
            Status = MessagingState.Connected;
        }

        /// <summary>
        /// Where a game sets up what its server side receives; nothing here.
        /// </summary>
        protected virtual void InitServerReceivers()
        {
        }

        private void Transport_MessageReceived(object sender, IEnumerable<Messaging.MessageData> messages)
        {
            MessageReceived?.Invoke(sender, messages);
        }

        protected override void OnDestroy()
        {
            if (handlers != null)
            {
                foreach (var transport in handlers.Values)
                {
                    transport.MessageReceived -= Transport_MessageReceived;
                    transport.Stop();
                }
                handlers = null;
            }
            Status = MessagingState.Disconnected;
            base.OnDestroy();
        }

        /// <summary>
        /// The session's id: its user's federation id.
        /// </summary>
        internal string id
        {
            get { return FedId.FormattedCredential; }
        }
    }
}
