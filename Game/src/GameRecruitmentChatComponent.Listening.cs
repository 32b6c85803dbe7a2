using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Logs;
using Ixtarex.OnlinePlatform;

namespace Game
{
    public partial class GameRecruitmentChatComponent
    {
        /// <summary>
        /// Overloaded version of GameChatComponent's StartListeningTask method.
        /// Most of the times this method will be overridden to create different behaviors.
        /// </summary>
        public override void StartListeningTask() { }
    }
}
