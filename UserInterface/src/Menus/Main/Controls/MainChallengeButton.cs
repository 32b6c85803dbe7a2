/*
 * A main-menu button that opens the Challenge menu. Touches drive frame-based scale tweens: touch
 * begin shrinks the button, touch end and touch out bring it back, and touch over switches its
 * background and content to additive blending. All scale tweens share tweenCancelToken.
 * ResetAnimation runs at the start of every animation, so it kills the running tween and restores
 * the children's blend modes before the next effect begins. On touch end the button pushes the
 * Challenge menu when the root is exactly RootMeta or is a RootSocialHub, sends an analytics event
 * in the social hub case, and hides its news icon. DisplayPulse and RemovePulse add and remove a
 * pulsing tutorial highlight at the button's centre.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using Ixtarex.DeltaDNA;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Media;
using Ixtarex.Engine.UI.VFX;
using Ixtarex.Util;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.CommonMisc;
using UserInterface.Controls.Tutorial;
using UserInterface.Managers;
using UserInterface.Utilities;
using Game;
using Game.Util;
using Ixtarex.Engine.UI.Controls;
using static Ixtarex.Engine.UI.Animation.Tween;

namespace UserInterface.Menus.Main.Controls
{
    [Aspect(Aspects.UIAspect)]
    public class MainChallengeButton : Sprite, IHasRedDot, IVFXPlayable, IFastAccess
    {
        /// <summary>
        /// Handles to the latest tweens. TouchOut checks tween_press, and OnPressAnimationEnd
        /// checks tween_out.
        /// </summary>
        protected ITween tween_press;
        protected ITween tween_release;
        protected ITween tween_over;
        protected ITween tween_out;
        protected ITween tween_tap;

        /// <summary>
        /// Durations are counted in frames, because every tween here is built with UseFrame = true.
        /// </summary>
        private int _pressDuration = 5;
        private int _releaseDuration = 5;
        private int _overDuration = 8;
        private int _outDuration = 8;
        /// <summary>
        /// Scales are percentages divided by 100 when a tween is built, so 80 gives ScaleX = ScaleY
        /// = 0.8 while pressed and 100 gives 1.0 on release.
        /// </summary>
        private float _pressScale = 80f;
        private float _releaseScale = 100f;

        protected VFXManager _vfxManager;

        [SpriteAssetAttribute.ExportAttribute(InstanceName = "")]
        private Sprite mc_holder;

        [SpriteAssetAttribute.ExportAttribute(InstanceName = "")]
        private Sprite mc_hitzone;

        [SpriteAssetAttribute.ExportAttribute(InstanceName = "")]
        private NewsIcon mc_news;

        [SpriteAssetAttribute.ExportAttribute(InstanceName = "")]
        private Sprite mc_background;

        [SpriteAssetAttribute.ExportAttribute(InstanceName = "")]
        private Sprite mc_content;

        [SpriteAssetAttribute.ExportAttribute(InstanceName = "")]
        private TextBase tf_label;

        [SpriteAssetAttribute.ExportAttribute(InstanceName = "")]
        private TextBase tf_description;

        [SpriteAssetAttribute.ExportAttribute(InstanceName = "")]
        private TextBase tf_challenge;

        [SpriteAssetAttribute.ExportAttribute(InstanceName = "")]
        private SpriteSheetAnimation mc_frameAnimation;

        [SpriteAssetAttribute.ExportAttribute(InstanceName = "")]
        private BitmapBase mc_challengeFrame;

        [SpriteAssetAttribute.ExportAttribute(InstanceName = "")]
        private WorldDisplay mc_vfxHolder;

        private List<VFX> list_vfxInstances;

        [SpriteAssetAttribute.ExportAttribute(InstanceName = "")]
        private TutorialHighlight mc_pulse;

        /// <summary>
        /// These setters take a localization key, not display text: the key is resolved through
        /// LocalizationManager before it is written to the text field.
        /// </summary>
        public string LabelID { [MethodImpl(MethodImplOptions.NoInlining)]set { tf_label.Text = LocalizationManager.GetString(value); } }
        public string DescriptionID { [MethodImpl(MethodImplOptions.NoInlining)]set { tf_description.Text = LocalizationManager.GetString(value); } }

        public string ChallengeStringID { [MethodImpl(MethodImplOptions.NoInlining)]set { tf_challenge.Text = LocalizationManager.GetString(value); } }

        public SimpleButton GoButton { [MethodImpl(MethodImplOptions.NoInlining)]set { } }
        public SimpleButton ClaimButton { [MethodImpl(MethodImplOptions.NoInlining)]set { } }
        public Sprite ChallengeButton { [MethodImpl(MethodImplOptions.NoInlining)]set { } }

        public bool HasUnclaimedChallange { [MethodImpl(MethodImplOptions.NoInlining)]set { } }

        public bool ShowRedDot { [MethodImpl(MethodImplOptions.NoInlining)]set { } }

        public Ixtarex.Engine.UI.Flash.Geom.Rectangle? AnimationBounds { [MethodImpl(MethodImplOptions.NoInlining)]set { } }
        /// <summary>
        /// These setters only store values. The new duration or scale takes effect when the next
        /// tween is created, and a tween already running keeps its old values.
        /// </summary>
        public int PressAnimationDuration { [MethodImpl(MethodImplOptions.NoInlining)]set { this._pressDuration = value; } }
        public int ReleaseAnimationDuration { [MethodImpl(MethodImplOptions.NoInlining)]set { this._releaseDuration = value; } }
        public int OverAnimationDuration { [MethodImpl(MethodImplOptions.NoInlining)]set { this._overDuration = value; } }
        public int OutAnimationDuration { [MethodImpl(MethodImplOptions.NoInlining)]set { this._outDuration = value; } }
        public float PressAnimationScale { [MethodImpl(MethodImplOptions.NoInlining)]set { this._pressScale = value; } }
        public float ReleaseAnimationScale { [MethodImpl(MethodImplOptions.NoInlining)]set { this._releaseScale = value; } }

        public NewsIcon AssetRedDot { [MethodImpl(MethodImplOptions.NoInlining)]set { } }

        public VFXManager VfxManager { [MethodImpl(MethodImplOptions.NoInlining)]set { } }

        /// <summary>
        /// The token of the button's scale tweens: a new one ends the one before, ResetAnimation
        /// ends them all.
        /// </summary>
        private readonly object tweenCancelToken = new object();

        /// <summary>
        /// The tweens run only for their end callbacks.
        /// </summary>
        private List<ITween> tweens = new List<ITween>();

        /// <summary>
        /// A tween of no property that calls onComplete after delay and duration frames.
        /// </summary>
        private ITween CreateTween(DisplayObject target, EaseType ease, int duration, int delay, TweenDelegate onComplete)
        {
            // The property object carries only timing and the callback, so the tween animates
            // nothing. With duration 0 and delay 0 it exists only to fire onComplete.
            return new TweenMax(target, duration, new { UseFrame = true, Ease = ease, Delay = (long)delay, OnComplete = onComplete }, false, TweenMax.NO_TAG, null);
        }

        /// <summary>
        /// Ends the tween where it is; the tween list drops it on the next tick.
        /// </summary>
        private void DestroyTween(ITween tween)
        {
            tween.IsComplete = true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MainChallengeButton()
        {
            this.InitSymbols();
            this.TouchBegin += MainChallengeButton_TouchBegin;
            this.TouchEnd += MainChallengeButton_TouchEnd;
            this.TouchOver += MainChallengeButton_TouchOver;
            this.TouchOut += MainChallengeButton_TouchOut;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Dispose()
        {
            base.Dispose();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void PlayVFX()
        {

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void PlayVFX(string filename, float posX = 0, float posY = 0, float scale = 100, float rotationX = 0, float rotationY = 0, VFXManager vfxManager = null)
        {

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReleaseVFX()
        {

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void ResetAnimation()
        {
            // The exported children are checked for null before use, so the button still works if
            // the asset lacks a background or a content clip.
            if (mc_background != null)
            {
                mc_background.BlendMode = this.BlendMode;
            }

            if (mc_content != null)
            {
                mc_content.BlendMode = this.BlendMode;
            }

            // Every scale tween is created with this token, so killing by token stops a press,
            // release or restore tween part-way. The next tween then starts from whatever scale
            // the killed one had reached.
            if (tweenCancelToken != null)
                TweenMax.KillAllByCancelationToken(tweenCancelToken);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void PressAnimation()
        {
            ResetAnimation();
            // With the defaults this eases with SineInOut from the current scale to 0.8 over 5
            // frames.
            this.tween_press = new TweenMax(this, _pressDuration, new { UseFrame = true, Ease = EaseType.SineInOut, ScaleX = _pressScale / 100f, ScaleY = _pressScale / 100f }, false, TweenMax.NO_TAG, tweenCancelToken);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void ReleaseAnimation()
        {
            ResetAnimation();
            // With the defaults this eases with SineIn back to 1.0 over 5 frames.
            this.tween_release = new TweenMax(this, _releaseDuration, new { UseFrame = true, Ease = EaseType.SineIn, ScaleX = _releaseScale / 100f, ScaleY = _releaseScale / 100f }, false, TweenMax.NO_TAG, tweenCancelToken);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void OverAnimation()
        {
            // Because ResetAnimation also kills scale tweens, a touch over during a press leaves
            // the button at the scale the shrink had reached.
            ResetAnimation();
            if (mc_background != null)
            {
                mc_background.BlendMode = Ixtarex.Engine.UI.Flash.Display.BlendMode.Add;
            }

            if (mc_content != null)
            {
                mc_content.BlendMode = Ixtarex.Engine.UI.Flash.Display.BlendMode.Add;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void OutAnimation()
        {
            // Resetting returns both children to the button's own blend mode, which undoes the
            // additive look set by OverAnimation.
            ResetAnimation();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MainChallengeButton_TouchOut(object sender, TouchEventArgs touchEvent)
        {
            this.OutAnimation();

            // Until the first press has set tween_press, a touch out only resets the blend modes.
            if (this.tween_press == null)
            {
                return;
            }

            if (this.tween_press != null)
            {
                // Marking the press tween complete freezes the shrink where it is before the
                // button's size is restored.
                DestroyTween(this.tween_press);
            }

            // The second test halves the hitzone's width and compares against the touch X shifted
            // by the button's own X. For example, local bounds at X = 0 with width 200 accept a
            // shifted X between 0 and 100.
            var hot_spot_for_max_test = this.mc_hitzone.LocalBounds;
            hot_spot_for_max_test.Width /= 2;
            if ((this.mc_hitzone.GetBounds(this).Contains(touchEvent.LocalX, touchEvent.LocalY))
            || (hot_spot_for_max_test.X < touchEvent.LocalX - this.X  && touchEvent.LocalX - this.X < hot_spot_for_max_test.Right))
            {
                // Inside either zone the button uses the configured release. Outside both, a fixed
                // 10-frame SineOut tween returns it to scale 1.
                this.ReleaseAnimation();
            }
            else
            {
                tween_release = new TweenMax(this, 10, new { UseFrame = true, Ease = EaseType.SineOut, ScaleX = 1f, ScaleY = 1f }, false, TweenMax.NO_TAG, tweenCancelToken);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MainChallengeButton_TouchOver(object sender, TouchEventArgs touchEvent)
        {
            this.OverAnimation();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MainChallengeButton_TouchEnd(object sender, TouchEventArgs touchEvent)
        {
            this.ReleaseAnimation();

            // A zero-length tween that calls OnReleaseAnimationEnd, kept in the tweens list.
            var tween = this.CreateTween(this, EaseType.Linear, 0, 0, OnReleaseAnimationEnd);
            this.tweens.Add(tween);
            if (RootManager.Instance is RootSocialHub)
            {
                Dictionary<string, object> analytics_data = new Dictionary<string, object>();
                analytics_data[AnalyticsConstants.DDNA_WEEKLY_CHALLENGES_CLICKED] = "challenge_clicked";
                DDNAAnalytic.SendGameEvent(AnalyticsConstants.DDNA_EVENT_NAME_WEEKLY_CHALLENGES, analytics_data);
            }

            // The first test needs the exact type RootMeta, while the later check uses "is" and so
            // accepts subclasses of RootSocialHub. A RootSocialHub instance never has the exact
            // type RootMeta, so at most one push happens.
            if (RootManager.Instance != null && RootManager.Instance.GetType() == typeof(RootMeta))
            {
                RootManager.Instance.MenuStack.Push(typeof(UserInterface.Menus.Challenge.Challenge));
            }

            if (RootManager.Instance is RootSocialHub)
            {
                RootManager.Instance.MenuStack.Push(typeof(UserInterface.Menus.Challenge.Challenge));
            }

            // After the button has been used, its news badge is hidden.
            if (mc_news != null)
            {
                mc_news.Visible = false;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MainChallengeButton_TouchBegin(object sender, TouchEventArgs touchEvent)
        {
            this.PressAnimation();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DisplayPulse()
        {
            // While a pulse is shown, a further call does nothing, so pulses never stack.
            if (mc_pulse != null)
                return;

            mc_pulse = new TutorialHighlight();

            mc_pulse.Size = new Vector2(100f, 100f);
            mc_pulse.Play();

            // A 100 by 100 highlight is placed at half the button's width and height, which
            // centres it in the button.
            mc_pulse.X = (this.Width / 2);
            mc_pulse.Y = (this.Height / 2);

            this.AddChild(mc_pulse);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RemovePulse()
        {
            // The highlight is taken off the display list before it is released and disposed. The
            // field is then cleared so that DisplayPulse can create a fresh highlight.
            if (mc_pulse != null)
            {
                this.RemoveChild(mc_pulse);
                mc_pulse.Release();
                mc_pulse.Dispose();
                mc_pulse = null;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnPressAnimationEnd(ITween tween, object param)
        {
            // The last touch is tested in this button's space, with only X shifted by the button's
            // X. Y is used as it is.
            bool end = (this.mc_hitzone.GetBounds(this).Contains(TouchManager.LastTouch.X + this.X, TouchManager.LastTouch.Y));

            // The release runs in every case except when the touch is inside and tween_out is set.
            // When the touch is outside, tween_out is ended and cleared first.
            if (end)
            {
                if (this.tween_out == null)
                {
                    this.ReleaseAnimation();
                }
            }

            if (end == false)
            {
                if (tween_out != null)
                {
                    DestroyTween(tween_out);
                    tween_out = null;
                }

                this.ReleaseAnimation();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnReleaseAnimationEnd(ITween tween, object param)
        {

        }
    }
}
