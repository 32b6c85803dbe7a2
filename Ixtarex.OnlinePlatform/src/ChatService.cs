using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using Ixtarex.Collections;
using Ixtarex.Logs;

namespace Ixtarex.OnlinePlatform
{
    /// <summary>
    /// Chat client whose path, account and header all come from ChatGatewaySettings.Full.
    /// </summary>
    public class ChatService : Service
    {
        public ChatService() : 
            base(
                ChatGatewaySettings.Full.ServicePath, 
                credential: ChatGatewaySettings.Full.Credential, 
                password: ChatGatewaySettings.Full.Password, 
                headerKey: ChatGatewaySettings.Full.HeaderKey, 
                headerValue: ChatGatewaySettings.Full.HeaderValue
            ) 
        {}

        /// <summary>
        /// Raised when a channel or room of this service is joined.
        /// </summary>
        public event EventHandler OnSuccess;

        /// <summary>
        /// Raised when joining a channel or room of this service fails.
        /// </summary>
        public event EventHandler OnError;

        /// <summary>
        /// Join a channel chat to create a websocket connection
        ///
        /// this method must be called before any other method of this service.
        /// 
        /// POST /v2.0/#project_id/chat/:shard
        /// 
        /// 200 OK
        /// </summary>
        /// 
        /// <param name="channel">Chat channel {all|sanbox|json_rom}</param>
        /// <param name="language">Language</param>
        /// <param name="reconnectKey">reconnect key (optional). </param>
        /// <param name="ct">cancelation token</param>
        /// <returns>ChatRoom. Object which holds room properties </returns>
        public async Task<ChatRoom> JoinChannelAsync(string channel, string language, string reconnectKey = null, CancellationToken ct = default(CancellationToken))
        {
            // The channel name itself is the relative path, so it picks the endpoint segment under
            // the chat service path.
            FedRequestMessage requestMessage = new FedRequestMessage(HttpMethod.Post, this, channel);
            requestMessage.AddField("language", language);
            // reconnectKey is optional and is passed on even when null.
            requestMessage.AddField("reconnectKey", reconnectKey);

            JsonResponse response = await SendAsync(requestMessage, ct);
            
            // A failed join gives null instead of an exception, so callers must check the result
            // before use.
            if (!response.IsSuccessful)
            {
                OnError?.Invoke(this, EventArgs.Empty);
                return null;
            }

            JObject data = response.ContentAsJObject;

            // The JObject is turned back into text and parsed again to build the ChatRoom.
            ChatRoom chatRoom = JsonConvert.DeserializeObject<ChatRoom>(data.ToString());
            // The room sends and listens over this service's session, and is named as it was joined.
            chatRoom.Session = Session;
            chatRoom.ChannelName = channel;
            chatRoom.ChannelType = ChannelType.Channel;
            OnSuccess?.Invoke(this, EventArgs.Empty);
            return chatRoom;
        }

        /// <summary>
        /// Join a private room to create a websocket connection
        /// 
        /// this method must be called before any other method of this service.
        /// 
        /// POST /v2.0/#project_id/chat/private_room
        /// 
        /// 200 OK
        /// </summary>
        /// 
        /// <param name="room">the private room name</param>
        /// <param name="language">Language</param>
        /// <param name="reconnectKey">reconnect key (optional)</param>
        /// <param name="ct">cancelation token</param>
        /// <returns>ChatRoom. Object which holds room properties </returns>
        public async Task<ChatRoom> JoinPrivateRoomAsync(string room, string language, string reconnectKey = null, CancellationToken ct = default(CancellationToken))
        {
            // The path is always "private_room"; the room name goes in the body, not in the path.
            FedRequestMessage requestMessage = new FedRequestMessage(HttpMethod.Post, this, "private_room");
            requestMessage.AddField("room", room);
            requestMessage.AddField("language", language);
            requestMessage.AddField("reconnectKey", reconnectKey);

            JsonResponse response = await SendAsync(requestMessage, ct);
            
            if (!response.IsSuccessful)
            {
                OnError?.Invoke(this, EventArgs.Empty);
                return null;
            }

            JObject data = response.ContentAsJObject;

            ChatRoom chatRoom = JsonConvert.DeserializeObject<ChatRoom>(data.ToString());
            // The room sends and listens over this service's session, and is named as it was joined.
            chatRoom.Session = Session;
            chatRoom.ChannelName = room;
            chatRoom.ChannelType = ChannelType.Room;
            OnSuccess?.Invoke(this, EventArgs.Empty);
            return chatRoom;
        }

        /// <summary>
        /// Disconnect from the chat server as close the websocket connection.
        /// 
        /// DELETE /v2.0/#project_id/chat/close
        /// 
        /// 200 OK
        /// </summary>
        /// 
        /// <param name="ct">cancelation token</param>
        public async Task DisconnectAsync(CancellationToken ct = default(CancellationToken))
        {
            FedRequestMessage requestMessage = new FedRequestMessage(HttpMethod.Delete, this, "close");

            await SendAsync(requestMessage, ct);
        }

        /// <summary>
        /// Get a ping/pong from server
        /// 
        /// GET /v2.0/#project_id/chat/latency
        /// 
        /// 200 OK
        /// </summary>
        /// 
        /// <param name="ct">cancelation token</param>
        public async Task GetLatencyAsync(CancellationToken ct = default(CancellationToken))
        {
            FedRequestMessage requestMessage = new FedRequestMessage(HttpMethod.Get, this, "latency");
            await SendAsync(requestMessage, ct);
        }
    }
}
