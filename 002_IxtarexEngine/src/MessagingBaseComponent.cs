using System;
using System.Threading.Tasks;
using Ixtarex.OnlinePlatform;
using Newtonsoft.Json.Linq;

namespace Ixtarex.Engine
{
    [Ixtarex.Engine.Component("Online Platform/Alerts", false)]
    public class MessagingBaseComponent : UserComponentBase
    {
        protected override void OnCreate()
        {
            base.OnCreate();
        }

        protected override ManagerBase DefaultManager
        {
            get { return World?.Messaging; }
        }

        /// <summary>
        /// The control messages the messaging service sends this client.
        /// </summary>
        public event EventHandler<JObject> ControlMessageReceived;

        /// <summary>
        /// Where this client stands with the messaging service.
        /// </summary>
        public MessagingState Status { get; protected set; }

        /// <summary>
        /// The device's push token, once the notification system registered it.
        /// </summary>
        public string DeviceToken { get; protected set; }

        /// <summary>
        /// Sends a control message (one without a recipient) to the messaging service for the user's session.
        /// </summary>
        protected async Task SendAsync(JObject message)
        {
            var request = new FedRequestMessage(OnlineService.Message, "messages/inbox", Session) { Method = System.Net.Http.HttpMethod.Post };
            request.AddJson(message);
            await Session.Federation.SendAsync(Session, request, System.Threading.CancellationToken.None);
        }
    }
}
