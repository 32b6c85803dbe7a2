/*
 * Declares enums for chat: channel kinds, chat-room connection states, and message kinds nested in
 * the static ChatApi class.
 */
using Ixtarex;
using Ixtarex.Util;
using Ixtarex.Collections;

using System.Net.Http;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using System.Runtime.CompilerServices;


namespace Ixtarex.OnlinePlatform
{
    public enum ChannelType
    {
        /// <summary>
        /// Undefined is 0, so an unset ChannelType reads as Undefined.
        /// </summary>
        Undefined,
        Room,
        Channel,
    }

    /// <summary>
    /// Idle is 0, so an unset ChatRoomState reads as Idle.
    /// </summary>
    public enum ChatRoomState { Idle, Listening, DisconnectedReplacedConnection, DisconnectedIdleRoom }

    public static class ChatApi
    {
        /// <summary>
        /// Values follow declaration order from 0, so inserting a member shifts every later value.
        /// </summary>
        public enum MessageType
        {
            message,
            game,
            MESG,
            PRIV,
        }
    }
}
