/*
 * A sprite for one rival entry. It holds a RivalVO, an item index, an availability flag and three
 * RivalPushButton callbacks, plus locked and content sprites, name, level, reward and
 * refresh-label text fields, a refresh timer text and a background bitmap. Callers inject the
 * callbacks, flag and index through set-only properties. There are touch-end handlers for the
 * three callback kinds, a timer-complete handler and a touch blocker. RefreshCooldown takes a
 * server DateTime, and Dispose is overridden.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using System.Collections.Generic;
using Game;
using UserInterface.Components;
using UserInterface.Bridges.Multiplayer.VO;

namespace UserInterface.Menus.Arena.Controls
{
    public class RivalItem : Sprite, IFastAccess
    {
        /// <summary>
        /// Each callback receives the rival's value object and the item's index, so one method can
        /// serve many rival items and still tell them apart.
        /// </summary>
        public delegate void RivalPushButton(RivalVO rivalVo, int itemIndex);

        #region HandlerMethods

        private RivalPushButton _incentivizeMethod;
        private RivalPushButton _adsReplacementMethod;
        private RivalPushButton _battleMethod;
        bool _isAvailable;
        int itemIndex;
        /// <summary>
        /// Each of these setters only stores the value in its backing field and redraws nothing.
        /// With no getters, outside code cannot read the callbacks, the flag or the index back, and
        /// assigning null clears a callback.
        /// </summary>
        public RivalPushButton BattleMethod { set { _battleMethod = value; } }
        public RivalPushButton IncentivizeMethod { set { _incentivizeMethod = value; } }
        public RivalPushButton AdsReplacementMethod { set { _adsReplacementMethod = value; } }
        public bool IsAvailable { set { _isAvailable = value; } }
        public int ItemIndex { set { itemIndex = value; } }
        Rectangle boundsRect { set {
        } }

        #endregion

        private RivalVO _rivalVO;
        Sprite mc_locked;
        Sprite mc_content;
        TextBase tf_locked;
        TextBase tf_rivalName;
        TextBase tf_rivalLevel;
        Sprite mc_rewardsHolder;
        TextBase tf_firstReward;
        TextBase tf_secondReward;
        TextBase tf_refreshLabel;
        TimerText tf_refreshTime;
        private BitmapBase mc_background;

        public RivalVO RivalVO
        {
            set
            {

            }
        }

        public RivalItem()
        {

        }

        private void OnIncentivizeTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {

        }

        private void OnAdsReplacementTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {

        }

        private void OnBattleTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {

        }

        private void onTimerCompleteHandler(object sender, object param)
        {

        }

        private void TouchTapBlocker(object sender, TouchEventArgs touchEvent)
        {

        }

        /// <summary>
        /// Overrides the base Dispose, so base cleanup runs only if this override calls
        /// base.Dispose().
        /// </summary>
        public override void Dispose()
        {

        }

        /// <summary>
        /// The time comes from the caller as a DateTime, so the cooldown is judged against whatever
        /// server time is passed in.
        /// </summary>
        public void RefreshCooldown(System.DateTime serverTime)
        {

        }

        /// <summary>
        /// Refreshes displayed data.
        /// </summary>
        public void RefreshDisplay()
        {

        }

        void IFastAccess.SetFastValue(int token, int level, object value)
        {

        }

        /// <summary>
        /// Static, so one token map is shared by every RivalItem instance.
        /// </summary>
        private static Dictionary<FastTokenKey, int> __FastAccessMap;
    }
}
