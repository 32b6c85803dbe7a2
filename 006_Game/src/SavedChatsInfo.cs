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
    }
}
