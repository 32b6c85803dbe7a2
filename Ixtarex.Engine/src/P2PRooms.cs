using System;
using System.Collections.Concurrent;
using System.Text;
using Ixtarex.OnlinePlatform;
using Newtonsoft.Json.Linq;

namespace Ixtarex.Engine
{
    /// <summary>
    /// The rooms that answered a discovery, one a host: an answer is "LocalAdress:" and the
    /// address of the machine that hosts the room.
    /// </summary>
    public static class P2PRooms
    {
        private const string AnswerPrefix = "LocalAdress:";

        private static readonly ConcurrentDictionary<string, Room> rooms = new ConcurrentDictionary<string, Room>();

        /// <summary>
        /// Forgets the rooms found so far.
        /// </summary>
        public static void Reset()
        {
            rooms.Clear();
        }

        /// <summary>
        /// The room an answer tells of; null for a datagram that is no answer.
        /// </summary>
        public static Room GetRoom(byte[] datagram)
        {
            var text = Encoding.ASCII.GetString(datagram);
            if (!text.StartsWith(AnswerPrefix, StringComparison.Ordinal))
            {
                return null;
            }
            var host = text.Substring(AnswerPrefix.Length);
            return rooms.GetOrAdd(host, h => new DiscoveredRoom(h));
        }

        private class DiscoveredRoom : Room
        {
            public DiscoveredRoom(string host)
                : base(new JObject { { "id", host }, { "name", host } })
            {
                LobbyHost = host;
            }
        }
    }
}
