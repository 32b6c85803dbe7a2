using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.OnlinePlatform;

namespace Game
{
    public partial class GameGlobalChatComponent
    {
        /// <summary>
        /// Overloaded version of GameChatComponent's StartListeningTask method.
        /// Most of the times this method will be overridden to create different behaviors.
        /// </summary>
        public override void StartListeningTask() { base.StartListeningTask(); }
    }
}
