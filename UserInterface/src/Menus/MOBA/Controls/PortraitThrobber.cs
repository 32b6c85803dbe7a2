/*
 * A waiting indicator of three dots on a background sprite sized from the constructor's arguments.
 * PlayAnimation first kills any running dot tweens, then starts a repeating alpha tween on each
 * dot, with start delays 0.1 seconds apart so the dots light up in turn. ReleaseAnimation kills
 * those tweens again, and it also runs when the background leaves the stage.
 */
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Components;
using UserInterface.Utilities;
using Ixtarex.Engine.UI.Flash.Events;
using static Ixtarex.Engine.UI.Animation.Tween;

namespace UserInterface.Menus.MOBA.Controls
{
    public partial class PortraitThrobber : Sprite {

        private Sprite mc_background;

        private Sprite mc_dot1;
        private Sprite mc_dot2;
        private Sprite mc_dot3;
        
        public Sprite AssetBackground
        {
            get
            {
                return mc_background;
            }
        }

        public PortraitThrobber(float bgWidth, float bgHeight)
        {
            // The sprite is detached and emptied before its children are built.
            Remove();
            Clear();

            mc_background = new Sprite();
            // The arguments are scaled by 100, so 1.5 by 0.8 gives a 150 by 80 background.
            mc_background.Width = bgWidth * 100f;
            mc_background.Height = bgHeight * 100f;
            AddChild(mc_background);

            // The dots sit 20 units apart on one row (X 10, 30, 50) and start invisible.
            mc_dot1 = createDot();
            mc_dot1.Alpha = 0.0f;
            mc_dot1.X = 10.0f;
            mc_dot1.Y = 10.0f;
            mc_background.AddChild(mc_dot1);

            mc_dot2 = createDot();
            mc_dot2.Alpha = 0.0f;
            mc_dot2.X = 30.0f;
            mc_dot2.Y = 10.0f;
            mc_background.AddChild(mc_dot2);

            mc_dot3 = createDot();
            mc_dot3.Alpha = 0.0f;
            mc_dot3.X = 50.0f;
            mc_dot3.Y = 10.0f;
            mc_background.AddChild(mc_dot3);

            // The cleanup is tied to the background's removal from the stage, not this sprite's.
            mc_background.RemovedFromStage += RemovedFromStageHandler;
        }

        public void PlayAnimation()
        {
            ReleaseAnimation();
            
            // Each dot's 2-second cycle is a 0.5 s fade in, a 0.5 s fade out and a 1 s invisible
            // hold, repeated forever; the delays of 0.8, 0.9 and 1.0 s offset the three dots by
            // 0.1 s.
            ITween dot1Tween = TweenLite.To(mc_dot1, 2.0f, new TweenLiteOptions().Delay(0.8f).RepeatForever());
            dot1Tween.Tweens(new { Alpha = 1.0f }, 0.5f);
            dot1Tween.Tweens(new { Alpha = 0.0f }, 0.5f);
            dot1Tween.Tweens(new { Alpha = 0.0f }, 1.0f);
            dot1Tween.SetUseFastTicker();

            ITween dot2Tween = TweenLite.To(mc_dot2, 2.0f, new TweenLiteOptions().Delay(0.9f).RepeatForever());
            dot2Tween.Tweens(new { Alpha = 1.0f }, 0.5f);
            dot2Tween.Tweens(new { Alpha = 0.0f }, 0.5f);
            dot2Tween.Tweens(new { Alpha = 0.0f }, 1.0f);
            dot2Tween.SetUseFastTicker();

            ITween dot3Tween = TweenLite.To(mc_dot3, 2.0f, new TweenLiteOptions().Delay(1.0f).RepeatForever());
            dot3Tween.Tweens(new { Alpha = 1.0f }, 0.5f);
            dot3Tween.Tweens(new { Alpha = 0.0f }, 0.5f);
            dot3Tween.Tweens(new { Alpha = 0.0f }, 1.0f);
            dot3Tween.SetUseFastTicker();
            
            // An extra tween on the third dot, delayed 4 seconds, calls StartBlink when it
            // completes.
            ITween endTween = TweenLite.To(mc_dot3, 2.0f, new TweenLiteOptions().Delay(4).OnComplete(StartBlink).SetUseFastTicker());
            
        }

        /// <summary>
        /// Queues the same fade in, fade out and hold sequence on the sprite passed as the tween's
        /// parameter.
        /// </summary>
        private void StartBlink(ITween tween, object param)
        {
            (param as Sprite).TweensAlpha(1.0f, 0.5f);
            (param as Sprite).TweensAlpha(0.0f, 0.5f);
            (param as Sprite).TweensAlpha(0.0f, 1.0f);
        }

        /// <summary>
        /// Tweens are killed both through the sprite extension and through TweenLite, so tweens
        /// started either way stop. PlayAnimation calls this first, so restarting never stacks
        /// tweens.
        /// </summary>
        public void ReleaseAnimation()
        {
            mc_dot1.TweensKill();
            mc_dot2.TweensKill();
            mc_dot3.TweensKill();
            
            TweenLite.KillTweensOf(mc_dot1);
            TweenLite.KillTweensOf(mc_dot2);
            TweenLite.KillTweensOf(mc_dot3);
        }

        private void RemovedFromStageHandler(object sender, System.EventArgs e)
        {
            ReleaseAnimation();
        }
    }
}
