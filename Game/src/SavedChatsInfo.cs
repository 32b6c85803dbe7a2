using Ixtarex.Engine;
using Ixtarex.Templates;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Game
{
    public class SavedChatsInfo
    {        
        /// <summary>
        /// Each entry is one saved chat kept as a JSON string.
        /// </summary>
        List<string> savedChatJSons;

        public List<string> SavedChatsList   { set { savedChatJSons = value; } }

        /// <summary>
        /// The private chats kept in the saved chats, one per player's federation id.
        /// </summary>
        public List<ChatHistoryInfo> chatHistories { get; set; } = new List<ChatHistoryInfo>();
    }
}
