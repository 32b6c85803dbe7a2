using Ixtarex.Engine;
using Ixtarex.Logs;
using Ixtarex.OnlinePlatform;
using Ixtarex.Aspects;
using Ixtarex.Sequences;
using System.Security.Cryptography;

namespace Game
{
    /// <summary>
    /// Partial class used to keep the fields of the GameClientChatComponent
    /// </summary>
    public partial class GameClientChatComponent
    {
        /// <summary>
        /// The explicit false matches the bool default, so each new component begins not started.
        /// </summary>
        private bool started = false;
    }
}
