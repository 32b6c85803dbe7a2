using System;
using System.Text;
using Newtonsoft.Json.Linq;

namespace Ixtarex.Engine
{
    /// <summary>
    /// Hands the lobby's (Anubis) messages that reach a game server's socket to whoever listens:
    /// each message is a JSON object in UTF-8.
    /// </summary>
    public static class ServerMessages
    {
        public static event Action<JObject, ITcpSocket> MessageReceived;

        public static void ProcessMessage(ArraySegment<byte> data, ITcpSocket socket)
        {
            var message = JObject.Parse(Encoding.UTF8.GetString(data.Array, data.Offset, data.Count));
            MessageReceived?.Invoke(message, socket);
        }
    }
}
