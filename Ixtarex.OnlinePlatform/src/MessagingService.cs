/*
 * A Service subclass that holds Messaging entries keyed by string.
 */
using System.Collections.Generic;

namespace Ixtarex.OnlinePlatform
{
    public class MessagingService : Service
    {
        private Dictionary<string, Messaging> messaging;
        public MessagingService () {}
    }
}
