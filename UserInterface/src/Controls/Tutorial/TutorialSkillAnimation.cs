/*
 * A sprite that drives a tutorial animation for a HUD skill button. It holds four Tween fields and
 * one TweenMax. Its timings are ints: durations for press, slide, fade and pre-cancel, and delays
 * for press, slide, fade and reset. An X ratio range is kept as a float minimum and maximum. A
 * cancel flag sits beside StartAnimation and StartCancelAnimation. Touch handlers are declared for
 * the skill button's capture touch-begin and the stage's touch-end, and OnAdded and OnRemoved
 * follow the sprite's display-list changes.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Flash.Display;
using System;
using System.Collections.Generic;
using UserInterface.Components;
using UserInterface.Managers;
using UserInterface.Menus.HUD.Controls;
using UserInterface.Utilities;
using static Ixtarex.Engine.UI.Animation.Tween;

namespace UserInterface.Controls.Tutorial
{
    public class TutorialSkillAnimation : Sprite, IFastAccess
    {
        private Tween mainTween;
        private Tween handleTween;
        private Tween dragZoneTween;
        private Tween cancelZoneTween;
        /// <summary>
        /// The only TweenMax here; the other four fields use the plain Tween type.
        /// </summary>
        private TweenMax ratioTween;
        private Sprite dummy;
        /// <summary>
        /// The flag that IsCancelAnimation writes to.
        /// </summary>
        private bool _isCancelAnimation;
        private int _pressDuration;
        private int _slideDuration;
        private int _fadeDuration;
        private int _preCancelDuration;
        private int _pressDelay;
        private int _slideDelay;
        private int _fadeDelay;
        private int _resetDelay;
        /// <summary>
        /// The ratio range is a float pair, unlike the int timing fields above.
        /// </summary>
        private float _ratioXMin;
        private float _ratioXMax;

        private BitmapBase mc_hand;

        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        /// <summary>
        /// Write-only, as are SkillButton, IsCancelAnimation and all timing and ratio properties;
        /// only TargetId can be read back.
        /// </summary>
        public RootManager Root { set { } }

        public HUDSkillButton SkillButton { set { } }

        public bool IsCancelAnimation { set { } }

        /// <summary>
        /// The target whose skill the animation shows.
        /// </summary>
        public string TargetId { get; set; }

        public int PressDuration { set { } }

        public int SlideDuration { set { } }

        public int FadeDuration { set { } }

        public int PreCancelDuration { set { } }

        public int PressDelay { set { } }

        public int SlideDelay { set { } }

        public int FadeDelay { set { } }

        public int ResetDelay { set { } }

        public float RatioXMin { set { } }

        public float RatioXMax { set { } }

        public TutorialSkillAnimation()
        {
        }

        private void OnAdded(object sender, EventArgs e)
        {
        }

        private void OnRemoved(object sender, EventArgs e)
        {
        }

        private void SkillButtonCaptureTouchBeginHandler(object sender, TouchEventArgs touchEvent)
        {
        }

        private void StageTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
        }

        private void Clear()
        {
        }

        public void StartAnimation()
        {
        }

        public void StartCancelAnimation()
        {
        }

        private void Animate()
        {
        }

        /// <summary>
        /// The sender defaults to null, so BeginPress can be called directly as well as from a
        /// completion.
        /// </summary>
        private void BeginPress(object sender = null)
        {
        }

        private void PressComplete(object sender)
        {
        }

        private void ShowCancelVisuals(object param)
        {
        }

        /// <summary>
        /// Its (ITween, object) signature differs from the (object sender) signature of the
        /// complete handlers below.
        /// </summary>
        private void RatioUpdateHandler(ITween tween, object param)
        {
        }

        private void SlideComplete(object sender)
        {
        }

        private void FadeOutComplete(object sender)
        {
        }

        /// <summary>
        /// Implemented explicitly, so it is reached only through an IFastAccess reference.
        /// </summary>
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
    }
}
