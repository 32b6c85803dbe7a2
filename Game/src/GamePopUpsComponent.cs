/*
 * Extends the engine's PopUpsComponent, passing its stop and destroy steps through to the base
 * class and keeping a player profile reference and a static fast-access map.
 */
using System;
using System.Collections.Generic;
using Ixtarex.Aspects;
using Ixtarex.Engine;

namespace Game
{
    internal class GamePopUpsComponent : PopUpsComponent, IFastAccess
    {
        /// <summary>
        /// Calling base keeps the inherited stop handling running.
        /// </summary>
        public override void OnStop()
        {
            base.OnStop();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

        private void Profile_TutorialFinishedEvent(object sender, EventArgs e)
        {
        }

        public GamePopUpsComponent()
        {
        }

        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }

        private PlayerProfileComponent profile;

        private static Dictionary<FastTokenKey, int> __FastAccessMap;
    }
}
