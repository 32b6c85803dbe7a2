using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Logs;
using Ixtarex.OnlinePlatform;

namespace Game
{
    /// <summary>
    /// Partial class used to keep core functionality of the GameChatComponent
    /// </summary>
    public partial class GameChatComponent
    {
        /// <summary>
        /// Overriden version of the instantiator method
        /// </summary>
        protected override void OnCreate()
        {
            // This only forwards to the base. Keep the base call in any work added here so the
            // parent component is still created.
            base.OnCreate();
        }

        /// <summary>
        /// Overriden version of the instantiator method
        /// </summary>
        public override void OnPostStart()
        {
            // This also only forwards, so start-up order is the same as in the base class.
            base.OnPostStart();
        }

        /// <summary>
        /// Sends a chat message with custom parameters to the appropiate chat room
        /// </summary>
        /// <param name="message">The message text</param>
        /// <param name="customParams">Custom parameters attached for the platform (such as color, different ranking)</param>
        public void OnSendMessage(string message, CustomProperties customParams = null)
        {
        }

        /// <summary>
        /// Overrident GameClientChatComponents' init method
        /// </summary>
        protected override void Init()
        {
        }

        /// <summary>
        /// Asks the server side of the chat to shut down through the KILL_SERVER entry point.
        /// </summary>
        protected void KillServer()
        {
            // The task from ExecuteServerTask is started in the same statement, and no handle to
            // it is kept.
            ExecuteServerTask(GameClientChatComponentNames.EntryPoints.KILL_SERVER).Execute();
        }
    }
}
