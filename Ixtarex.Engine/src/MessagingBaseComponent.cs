using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Ixtarex.OnlinePlatform;
using Newtonsoft.Json.Linq;

namespace Ixtarex.Engine
{
    [Ixtarex.Engine.Component("Online Platform/Alerts", false)]
    public class MessagingBaseComponent : UserComponentBase
    {
        /// <summary>
        /// Every derived messaging component allows multiple instances on one object.
        /// </summary>
        protected override void OnCreate()
        {
            base.OnCreate();
            this.allowMultipleInstances = true;
        }

        protected override ManagerBase DefaultManager
        {
            get { return World?.Messaging; }
        }

        /// <summary>
        /// Makes the messaging of the component's session: the client's shared messaging
        /// (Messaging.Client) from then on.
        /// </summary>
        protected override void Init()
        {
            base.Init();
            new Ixtarex.OnlinePlatform.Messaging(Session);
        }

        /// <summary>
        /// The users this client takes messages for, each with the target its alerts come to.
        /// </summary>
        internal readonly MessagingSession session = new MessagingSession();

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

    /// <summary>
    /// The users a messaging client takes messages for.
    /// </summary>
    public class MessagingSession
    {
        /// <summary>
        /// A user of the session, and the target (credential) its alerts come to.
        /// </summary>
        public class MessagingUser
        {
            public Credential target;
        }

        private readonly List<MessagingUser> users = new List<MessagingUser>();

        public IEnumerable<MessagingUser> Users
        {
            get { return users; }
        }

        /// <summary>
        /// The first user registered; null while none is.
        /// </summary>
        public MessagingUser User
        {
            get { return users.Count > 0 ? users[0] : null; }
        }

        public void RegisterUser(Credential target)
        {
            users.Add(new MessagingUser { target = target });
        }
    }
}
