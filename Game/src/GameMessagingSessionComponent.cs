/*
 * Game-specific messaging session built on the engine's MessagingSessionComponent and exposed
 * through IFastAccess. Fast-access writes are passed to the base component's SetFastValue, so the
 * base holds all of this component's fast-access state.
 */
#define CONTENT
using System;
using Ixtarex.Templates;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Diagnostics;
using Ixtarex.OnlinePlatform;

namespace Game
{
    [Component("Game Specific/MetaGame/Game Messaging Session")]
    public class GameMessagingSessionComponent : Ixtarex.Engine.MessagingSessionComponent, IFastAccess
    {
        #region Fast Access

        /// <summary>
        /// No token has a case of its own, so every write, whatever its token or level, is stored
        /// through the base component's SetFastValue.
        /// </summary>
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            {
                switch (token)
                {
                    default:
                        // The base qualifier calls the inherited SetFastValue directly, rather
                        // than any version this class could add, so every write reaches the base
                        // component's handling.
                        base.SetFastValue(token, level, value);
                        break;
                }
            }
        }

        #endregion

        private void GameMessagingSessionComponent_Connected(object sender, EventArgs e)
        {
        }

        public void ReInitServerReceivers()
        {
        }

        [RemoteAttribute(RemoteAttribute.Permission.Server, RemoteAttribute.Permission.Client, true, false)]
        protected override void InitServerReceivers()
        {
        }

        public void GetMessages()
        {
        }

        private void PlayerProfile_Uninitialized(object sender, EventArgs e)
        {
        }

        private void UnInit()
        {
        }

        public override void OnStop()
        {
        }

        private void PlayerProfile_ProfileResetEvent(object sender, string e)
        {
        }

        private void PlayerProfileComponent_ProfileSaved(object sender, EventArgs e)
        {
        }

        public GameMessagingSessionComponent()
        {
        }
    }
}
