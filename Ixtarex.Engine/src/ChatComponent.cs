/*
 * Binds a chat room to a component and mirrors the room's state into synchronized properties, with
 * the server instance as the room's owner. On the server, OnCreate subscribes to the chat
 * service's success and error events and creates the task that OnStart runs as the component's
 * threaded process. OnDestroy stops the room and unsubscribes. Room handlers copy name,
 * visibility, state, users and the auto-start flag into properties, and incoming messages go out
 * through remote calls that raise the public events.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Ixtarex.Aspects;
using Ixtarex.Aspects.Injections;
using Ixtarex.Engine.Mandragore;
using Ixtarex.OnlinePlatform;
using Ixtarex.Templates;
using Ixtarex.Util;
using SysLog = Ixtarex.Util.Platform;

namespace Ixtarex.Engine
{
    [ComponentAttribute("Online Platform/Social/Server Chat", true)]
    [Obsolete]
    public class ChatComponent : UserComponentBase, IFastAccess
    {
        public delegate void ChatMessageReceivedHandler(ChatComponent sender, ChatMessage message, bool usernameChanged);
        /// <summary>
        /// These events start as empty delegates, so raising them needs no null check even with no
        /// subscribers.
        /// </summary>
        public event EventHandler ChatConnectionError = delegate {};
        public event EventHandler ChatConnectionSuccess = delegate {};

        private string languageServer;
        protected ChatUser chatSenderServer;

        [TemplateIgnore(false)]
        [SyncReliable(false, -1, SyncAttribute.DirtyAttributeMode.NotifySet)]
        public bool IsPublicRoom { get { return isPublicRoom; } protected set { isPublicRoom = value; } }

        private bool isPublicRoom;

        [TemplateIgnore(false)]
        public string ChatRoomNameServer { get { return chatRoomNameServer; } protected set { chatRoomNameServer = value; } }

        private string chatRoomNameServer;

        [TemplateIgnore(true)]
        public ChatRoomState ChatRoomState { get { return chatRoomStateServer; } private set { chatRoomStateServer = value; } }

        private ChatRoomState chatRoomStateServer;
        /// <summary>
        /// Created only on the server in OnCreate and handed to OnProcessStart in OnStart.
        /// </summary>
        private SharedTask connectToChatRoomTask;
        private bool automaticSelfStart;

        [TemplateIgnore(false)]
        public bool AutomaticSelfStart { get { return automaticSelfStart; } protected set { automaticSelfStart = value; } }

        public delegate void ChatRoomJoinedHandler(ChatComponent sender, ChatRoom chatRoom, ChatOperationResult result);
        public event ChatRoomJoinedHandler ChatRoomJoined = delegate {};

        public event ChatMessageReceivedHandler ChatMessageReceived = delegate {};

        private ChatRoom chatRoom;

        [TemplateIgnore(true)]
        [SyncReliable(false, -1, SyncAttribute.DirtyAttributeMode.StreamCompare)]
        public ChatRoom ChatRoom { get { return chatRoom; } private set { chatRoom = value; } }

        private ChatUsersManager users;

        [TemplateIgnore(true)]
        [SyncReliable(false, -1, SyncAttribute.DirtyAttributeMode.Manual)]
        public ChatUsersManager Users { get { return users; } private set { users = value; } }

        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        /// <summary>
        /// The services injected into the component (its session's chat service, the device's
        /// infos, its world's social profile).
        /// </summary>
        private Services Services
        {
            // Each read builds a new Services object for this component, so OnCreate's three reads
            // create three.
            get { return new Services(this); }
        }

        private void Users_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Users syncs in manual dirty mode, so a change inside the manager must mark the
            // property dirty itself. With no world synchronization, only SendUpdates runs.
            World.Synchronization?.SetComponentPropertyDirty(this, "Users");

            SendUpdates();
        }

        /// <summary>
        /// The master instance is the server's, which owns the room.
        /// </summary>
        private bool IsMasterInstance()
        {
            // Decided by the application's server argument alone, so every ChatComponent in a
            // server process counts as master.
            return GameApplication.Instance.Args.Server;
        }

        /// <summary>
        /// A client is any instance but the master one.
        /// </summary>
        private bool IsClient()
        {
            return !IsMasterInstance();
        }

        /// <summary>
        /// The process the component runs (the room's connection), once started.
        /// </summary>
        private ThreadedComponent ThreadedComponent { get; set; }

        /// <summary>
        /// Starts the component's process: it is kept as the component's threaded component.
        /// </summary>
        private ThreadedComponent OnProcessStart(SharedTask process)
        {
            // The assignment both stores and returns the wrapper. StopServer and OnConstantUpdate
            // treat a null ThreadedComponent as not started.
            return ThreadedComponent = new ThreadedComponent(this, process);
        }

        public override void OnStart()
        {
            base.OnStart();

            if (IsMasterInstance())
            {
                SysLog.Log("SetListener1.");

                // With no bound room and auto-start on, the server raises connection success at
                // once instead of waiting for the chat service. The MASTER_AUTO fallback name is
                // used only in the log line.
                if (chatRoom == null && automaticSelfStart)
                {
                    string chatRoomName = chatRoomNameServer ?? "MASTER_AUTO";
                    SysLog.Log("Connecting to auto chat room: \"" + chatRoomName + "\" [this is the default master chat room].");
                    OnChatConnectionSuccess();
                }

                SetProperty("AutomaticSelfStart", automaticSelfStart);

                // Runs the task from OnCreate to completion as the threaded process, which also
                // sets ThreadedComponent.
                OnProcessStart(connectToChatRoomTask).RunningToCompletion();
            }
        }

        public override void OnStop()
        {
            try
            {
                // An exception while detaching handlers is logged so that base.OnStop still runs.
                if (chatRoom != null)
                {
                    chatRoom.Changed -= ChatRoom_Changed;
                    chatRoom.ChatMessageReceived -= ServerSideChatRoom_ChatMessageReceived;
                }

                if (users != null)
                {
                    users.PropertyChanged -= Users_PropertyChanged;
                }
            }
            catch (Exception ex)
            {
                SysLog.Log(ex.ToString());
            }

            base.OnStop();
        }

        protected override void OnCreate()
        {
            base.OnCreate();

            if (IsMasterInstance())
            {
                var chatService = Services.ChatService;

                // Removing each handler before adding it keeps a repeated OnCreate from
                // subscribing twice.
                chatService.OnSuccess -= ChatComponent_ChatConnectionSuccess;
                chatService.OnSuccess += ChatComponent_ChatConnectionSuccess;
                
                chatService.OnError -= ChatComponent_ChatConnectionError;
                chatService.OnError += ChatComponent_ChatConnectionError;

                languageServer = Services.SystemInfo.Language;

                connectToChatRoomTask = new SharedTask();
            }
        }

        protected override void OnDestroy()
        {
            // StopServer acts only on the server with a started process. Unsubscribing is limited
            // to the server because only it subscribed in OnCreate.
            StopServer();

            if (IsMasterInstance())
            {
                var chatService = Services.ChatService;
                chatService.OnSuccess -= ChatComponent_ChatConnectionSuccess;
                chatService.OnError -= ChatComponent_ChatConnectionError;
            }
        }

        private void ChatComponent_ChatConnectionSuccess(object sender, EventArgs e)
        {
            // A chat service success is passed on only when auto-start is on; errors always are.
            if (automaticSelfStart)
            {
                OnChatConnectionSuccess();
            }
        }

        private void ChatComponent_ChatConnectionError(object sender, EventArgs e)
        {
            OnChatConnectionError();
        }

        public override void OnConstantUpdate()
        {
            base.OnConstantUpdate();

            SocialProfile socialProfile = Services.SocialProfileService.SocialProfile;

            // On a client whose profile is connected, a started process with a room state that is
            // neither null nor disconnected leads to StopServer.
            if (ThreadedComponent != null && IsClient() && socialProfile.State == OnlineState.Connected)
            {
                if (!chatRoomStateServer.IsNullOrDisconnected())
                {
                    StopServer();
                }
            }
        }

        protected override void OnPropertyChanged(string propertyName)
        {
            switch (propertyName)
            {
                case "IsPublicRoom":
                    // Each case writes the field back through its own setter, reapplying the
                    // current value through the property.
                    IsPublicRoom = isPublicRoom;
                    break;
                case "ChatRoomNameServer":
                    ChatRoomNameServer = chatRoomNameServer;
                    break;
                case "AutomaticSelfStart":
                    AutomaticSelfStart = automaticSelfStart;
                    break;
            }
        }

        public void StopServer()
        {
            if (ThreadedComponent == null)
                return;

            SocialProfile socialProfile = Services.SocialProfileService.SocialProfile;

            // The notice and shutdown need the server, a bound room, auto-start and a connected
            // profile. Otherwise nothing stops.
            if (IsMasterInstance() && chatRoom != null && automaticSelfStart && socialProfile.State == OnlineState.Connected)
            {
                var chatSender = ToString();
                // While listening, the configured name is reported; in any other state, the room's
                // channel name is reported.
                var roomName = chatRoomStateServer == ChatRoomState.Listening
                    ? chatRoomNameServer
                    : chatRoom.ChannelName;
                var message = string.Format("Chatroom session of {0} in {1} ended due to the absence of its creator.", chatSender, roomName);

                // The notice is sent before KillServer, while the room and process are still live.
                Send(message);

                KillServer();

                SendUpdates();
            }
        }

        /// <summary>
        /// Sends a message to the bound room.
        /// </summary>
        private void Send(string message)
        {
            // The returned task is discarded, so the send is not awaited. chatRoom must be
            // non-null.
            _ = chatRoom.SendMessageAsync(message);
        }

        protected void KillServer()
        {
            if (IsMasterInstance())
            {
                // The state is set to idle before the process stops, and the stop publishes no
                // kill statement.
                SetProperty("ChatRoomState", ChatRoomState.DisconnectedIdleRoom, false);

                ThreadedComponent.StopComponent(publishKillStatement: false);
            }
        }

        [Remote(RemoteAttribute.Permission.Server, RemoteAttribute.Permission.Any, true, false)]
        private void OnChatConnectionError()
        {
            ChatConnectionError(this, EventArgs.Empty);
        }

        [Remote(RemoteAttribute.Permission.Server, RemoteAttribute.Permission.Any, true, false)]
        private void OnChatConnectionSuccess()
        {
            ChatConnectionSuccess(this, EventArgs.Empty);
        }

        private void ChatRoom_Changed(ChatRoom sender)
        {
            // Users is written with the extra false argument, unlike the other four properties.
            SetProperty("AutomaticSelfStart", sender.AutomaticSelfStart);
            SetProperty("ChatRoomNameServer", sender.ChannelName);
            SetProperty("IsPublicRoom", sender.IsPublic);
            SetProperty("ChatRoomState", sender.State);
            SetProperty("Users", sender.Users, false);
        }

        private void ServerSideChatRoom_ChatMessageReceived(ChatRoom sender, ChatMessage message)
        {
            // Users and the auto-start flag are refreshed before the message is forwarded, with
            // the username reported as unchanged.
            SetProperty("Users", sender.Users, false);
            SetProperty("AutomaticSelfStart", sender.AutomaticSelfStart);

            Invoke(OnChatMessageReceived, message, false);
        }

        protected void ChatComponentServer_SocialProfileUpdated(SocialProfileComponent sender, SocialProfile socialProfile)
        {
            if (IsMasterInstance() && socialProfile != null)
            {
                // On the server, a profile that turns disconnected stops the bound room from
                // listening. A null profile does nothing.
                if (chatRoom != null && socialProfile.State == OnlineState.Disconnected)
                {
                    chatRoom.StopListening();
                }
            }
        }

        [Remote(RemoteAttribute.Permission.Server, RemoteAttribute.Permission.Client, true, false)]
        private void OnChatRoomJoined(ChatOperationResult result)
        {
            ChatRoomJoined(this, chatRoom, result);
        }

        [Remote(RemoteAttribute.Permission.Server, RemoteAttribute.Permission.Client, true, false)]
        private void OnChatMessageReceived(ChatMessage message, bool usernameChanged)
        {
            ChatMessageReceived(this, message, usernameChanged);
        }

        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            switch (token)
            {
                // Both go through the property setters. An unknown token is ignored, and a value
                // of another type throws on the cast.
                case 1482565242: AutomaticSelfStart = (bool)value; break;
                case 19002417: ChatRoom = (ChatRoom)value; break;
            }
        }
    }
}
