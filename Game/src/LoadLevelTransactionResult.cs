using Ixtarex.Collections;
using Ixtarex.Engine;
using Ixtarex.Logs;
using Ixtarex.Sequences;
using Ixtarex.Templates;
using Ixtarex.Util;
using Newtonsoft.Json;

namespace Game
{
    /// <summary>
    /// Adds LevelPath alongside the inherited LevelToLoad. Each is set separately.
    /// </summary>
    public class LoadLevelTransactionResult : TransactionResult
    {
        string levelPath;

        public string LevelPath { set { levelPath = value; } }

        /// <summary>
        /// The level's start container as the server sends it with the load command, base64.
        /// </summary>
        public string containerBase64;

        /// <summary>
        /// The day's events the server names with the load command.
        /// </summary>
        public System.Collections.Generic.List<string> intradayEvents;
    }
}
