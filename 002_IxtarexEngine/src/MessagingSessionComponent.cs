using System.Collections.Generic;

namespace Ixtarex.Engine
{
    [Ixtarex.Engine.Component("Online Platform/Social/Messaging Session Manager", true)]
    public class MessagingSessionComponent : MessagingBaseComponent
    {
        /// <summary>
        /// Keyed by transport type, so each type has at most one transport.
        /// </summary>
        protected Dictionary<MessagingTransportType, MessagingTransport> handlers;

        public MessagingSessionComponent() { }
    }
}
