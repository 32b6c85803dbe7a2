/*
 * Screen with two touch targets, a text field and a background, both made fully transparent in
 * Init. The text starts a mission replay through MissionBridge and disables both targets until
 * PlayLevelCallback enables them again. The background is wired to both the win and the lose
 * handler, each of which passes a MissionResult to DebugBeatLevelCallback. ReduceSeconds counts
 * _currentSeconds down on _timerText; at zero it hides both timer texts, resets and drops
 * _delayedCall, and enables both targets.
 */
using System;
using Ixtarex.Aspects;
using Game;
using Status = Game.MissionResult.Status;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Controls;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Components;
using UserInterface.Bridges.Mission;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Controls.CommonMisc;
using UserInterface.Controls.GenericAlert;

namespace UserInterface.Menus.MockActionPhase
{
    public class MockActionPhase : MenuBase
    {

        #region Members

        TextBase tf_actionPhase = null;
        Sprite mc_background = null;

        /// <summary>
        /// This and _timeLeftText are shown and hidden by ReduceSeconds.
        /// </summary>
        private TextBase _timerText = null;

        private TextBase _timeLeftText = null;

        // Field for delayed calls
        private Tween _delayedCall;

        // Current seconds
        private int _currentSeconds;
        #endregion

        //-----------------------------------------------------------------------
        #region Cosntructors
        //-----------------------------------------------------------------------

        public MockActionPhase()
        { }

        #endregion

        //-----------------------------------------------------------------------
        #region MenuBase Overriden Methods
        //-----------------------------------------------------------------------

        protected override void Init()
        {
            tf_actionPhase = this.GetAS3Member<TextBase>("tf_actionPhase");
            // Alpha 0 hides the targets, but MouseEnabled is set true below, so they still take
            // touches.
            tf_actionPhase.Alpha = 0.0f;
            mc_background = this.GetAS3Member<Sprite>("mc_background");
            mc_background.Alpha = 0.0f;


            var playBtn = tf_actionPhase;
            playBtn.TouchEnd += PlayTouchEndHandler;
            playBtn.MouseEnabled = true;

            var winBtn = mc_background;
            winBtn.TouchEnd += WinTouchEndHandler;
            winBtn.MouseEnabled = true;

            // The same sprite as winBtn, so one touch on the background runs the win handler and
            // then the lose handler, in the order they were added.
            var loseBtn = mc_background;
            loseBtn.TouchEnd += LoseTouchEndHandler;
            loseBtn.MouseEnabled = true;
        }

        protected override void RegisterFocusedListeners()
        {

        }

        protected override void UnregisterFocusedListeners()
        {

        }

        protected override void OnFocusIn(object sender, EventArgs e)
        {
            base.OnFocusIn(sender, e);

            RegisterFocusedListeners();
        }

        #endregion

        /// <summary>
        /// Virtual, so a derived screen can replace the defeat action.
        /// </summary>
        protected virtual void LoseTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            DebugBeatLevelCallback(MissionResult.Defeat);
        }

        private void PlayTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            var playBtn = tf_actionPhase;

            // Both targets are disabled before the request, so further taps cannot start a second
            // replay while it is pending.
            playBtn.MouseEnabled = false;

            mc_background.MouseEnabled = false;

            // The game server checks the energy as the mission starts. The background stays
            // disabled until the start callback or
            // the end of the countdown enables it.
            MissionBridge.StartMissionReplay(PlayLevelCallback, false);

            playBtn.MouseEnabled = false;
        }

        /// <summary>
        /// Enables both targets again whatever the result holds.
        /// </summary>
        private void PlayLevelCallback(StartMissionResult obj)
        {
            tf_actionPhase.MouseEnabled = true;

            mc_background.MouseEnabled = true;
        }

        protected virtual void WinTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            DebugBeatLevelCallback(MissionResult.Victory);
        }

        //-----------------------------------------------------------------------
        #region PersistentHandlers
        //-----------------------------------------------------------------------
        /// <summary>
        /// Reduce
        /// </summary>
        /// <param name="param"></param>
        private void ReduceSeconds(object param)
        {
            // Each call counts one second. Starting at 3, three calls show 2, 1 and 0, and the
            // fourth call takes the else branch.
            if (_currentSeconds > 0)
            {
                _currentSeconds--;
                _timerText.Text = _currentSeconds.ToString();
            }
            else
            {
                _timerText.Visible = false;
                _timeLeftText.Visible = false;
                // The delayed call is reset and then dropped, so it does not fire again.
                _delayedCall.Reset();
                _delayedCall = null;

                tf_actionPhase.MouseEnabled = true;
                mc_background.MouseEnabled = true;
            }

        }
        #endregion

        //-----------------------------------------------------------------------
        #region TouchHandlers



        private void DebugBeatLevelCallback(MissionResult result)
        {
        }

        #endregion
    }
}
