using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Logs;
using Ixtarex.OnlinePlatform;

namespace Game
{
    /// <summary>
    /// Partial class used to keep core functionality of the GameChatComponent
    /// </summary>
    public partial class GameChatComponent
    {
        /// <summary>
        /// Overriden version of the instantiator method
        /// </summary>
        protected override void OnCreate()
        {
            // This only forwards to the base. Keep the base call in any work added here so the
            // parent component is still created.
            base.OnCreate();
        }

        /// <summary>
        /// Overriden version of the instantiator method
        /// </summary>
        public override void OnPostStart()
        {
            // This also only forwards, so start-up order is the same as in the base class.
            base.OnPostStart();
        }

        /// <summary>
        /// Sends a chat message with custom parameters to the appropiate chat room
        /// </summary>
        /// <param name="message">The message text</param>
        /// <param name="customParams">Custom parameters attached for the platform (such as color, different ranking)</param>
        public void OnSendMessage(string message, CustomProperties customParams = null)
        {
            if (Room == null)
                return;
            // The room takes MaxSendQuotaPerPeriod posts a period; past them the player waits for the period's end.
            double sinceLast = (System.DateTime.UtcNow - LastPost).TotalSeconds;
            if (sinceLast >= Room.SendQuotaPeriodInSeconds)
                PostCount = 0;
            if (Room.MaxSendQuotaPerPeriod > 0 && PostCount >= Room.MaxSendQuotaPerPeriod)
            {
                ChatMessagePostLimitReached?.Invoke(this, Room.SendQuotaPeriodInSeconds - sinceLast);
                return;
            }
            LastPost = System.DateTime.UtcNow;
            PostCount++;
            _ = Room.SendMessageAsync(message, customParams);
            ChatMessageSentEvent?.Invoke(this, message);
        }

        /// <summary>
        /// Starts listening to the given room on the chat service (without a room, to the one
        /// ChatRoomName names); the listening task retries until it is connected.
        /// </summary>
        /// <param name="room">The room to join, or null</param>
        protected System.Threading.Tasks.Task StartChatWithCloud(ChatRoom room)
        {
            if (room != null)
                SetChatRoomInfo(room.ChannelName, room.ChannelType == ChannelType.Channel);
            StartListeningTask();
            return System.Threading.Tasks.Task.CompletedTask;
        }

        /// <summary>
        /// Stops listening and leaves the room on the chat service.
        /// </summary>
        protected async System.Threading.Tasks.Task StopChatWithCloud()
        {
            StopListeningTask();
            await LeaveChatRoomAsync(System.Threading.CancellationToken.None);
        }

        /// <summary>
        /// Overrident GameClientChatComponents' init method
        /// </summary>
        protected override void Init()
        {
        }

        /// <summary>
        /// Asks the server side of the chat to shut down through the KILL_SERVER entry point.
        /// </summary>
        protected void KillServer()
        {
            // The task from ExecuteServerTask is started in the same statement, and no handle to
            // it is kept.
            ExecuteServerTask(GameClientChatComponentNames.EntryPoints.KILL_SERVER).Execute();
        }

        /// <summary>
        /// The entry point of the server-side chat this component listens to (the world's server
        /// ChatComponents whose room is listenToServerName's node); Execute runs it on each.
        /// </summary>
        /// <param name="entryPoint">One of GameClientChatComponentNames.EntryPoints</param>
        protected ServerTask ExecuteServerTask(string entryPoint)
        {
            return new ServerTask(this, entryPoint);
        }

        /// <summary>
        /// One entry point of the server-side chat, run when Execute is called.
        /// </summary>
        protected class ServerTask
        {
            private readonly GameChatComponent owner;
            private readonly string entryPoint;

            public ServerTask(GameChatComponent owner, string entryPoint)
            {
                this.owner = owner;
                this.entryPoint = entryPoint;
            }

            public void Execute()
            {
                foreach (var server in owner.World.Root.GetComponentsInChildren<ChatComponent>(true))
                {
                    if (server.ChatRoomNameServer != owner.listenToServerName.Node)
                        continue;
                    switch (entryPoint)
                    {
                        case GameClientChatComponentNames.EntryPoints.KILL_SERVER:
                            server.StopServer();
                            break;
                        default:
                            owner.Log.Warning("GameChatComponent: no server entry point " + entryPoint);
                            break;
                    }
                }
            }
        }
    }
}
