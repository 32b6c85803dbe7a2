/*
 * Extends ChallengeItem with a raw GoalData, a hit-area sprite and two public callbacks that
 * receive the item itself. It overrides the base display refresh, the start-button handler, the
 * claim request and the claim response handler. It adds its own touch handler, stage added and
 * removed handlers, and a debug-completion handler paired with a callback that takes a
 * UserInterfaceRequestResponse. IFastAccess is implemented explicitly with a static token map.
 */
using System;
using System.Collections.Generic;
using Game;
using UserInterface.Bridges.Quest.VO;
using UserInterface.Components;
using UserInterface.Managers;
using UserInterface.Menus.Challenge.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Aspects;

namespace UserInterface.Menus.ActivityJournal
{
    class RoadmapGoalItem : ChallengeItem, IFastAccess
    {
        private GoalData _rawData;
        Sprite mc_hitArea;

        /// <summary>
        /// These are public delegate fields, not events, so any holder of the item can overwrite or
        /// clear them, and a null field must be checked before invoking.
        /// </summary>
        public Action<RoadmapGoalItem> OnStartBtnTouchEnd;
        public Action<RoadmapGoalItem> OnClaimed;

        /// <summary>
        /// Set-only, so the stored GoalData cannot be read back through this property.
        /// </summary>
        public GoalData RawData
        {
            set {
                
            }
        }

        public RoadmapGoalItem()
        {

        }

        /// <summary>
        /// The root parameter defaults to null, so callers may call this without a RootManager.
        /// </summary>
        public override void RefreshDisplay(RootManager root = null)
        {

        }

        protected override void StartBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {

        }

        private void RoadmapGoalItemTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {

        }

        private void AddedToStageHandler(object sender, EventArgs e)
        {

        }

        private void RemovedFromStageHandler(object sender, EventArgs e)
        {

        }

        private void DebugCompleteTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {

        }

        private void DebugCompleteAchievementCallback(Game.UserInterfaceRequestResponse obj)
        {

        }

        protected override void ClaimRewardRequest()
        {

        }

        /// <summary>
        /// This overrides the base response handler, so the ChallengeItem version runs only if this
        /// override calls base.OnClaimHandler.
        /// </summary>
        protected override void OnClaimHandler(Game.UserInterfaceRequestResponse response)
        {

        }

        void IFastAccess.SetFastValue(int token, int level, object value)
        {

        }

        private static Dictionary<FastTokenKey, int> __FastAccessMap;
    }
}
