/*
 * Reward icon button built from a RewardVO, with options for tap handling, shop icon, animation
 * sound and hold suppression. It has methods to play or finish a reward animation and to show the
 * icon with or without its frame. A show/hide tween scales and moves the parent display object,
 * makes it visible when the tween starts and posts a viewport-changed notification on each update.
 * SetFastValue maps tokens 0 to 6 onto the public setters.
 */
using System;
namespace UserInterface.Controls.Rewards
{
    using UserInterface.Application;
    using UserInterface.Bridges.PlayerProfile.VO;
    using UserInterface.Components;
    using Ixtarex.Engine.UI.Flash.Display;
    using UserInterface.Utilities;
    using Game;
    using Ixtarex.Util;
    using Ixtarex.Engine.UI.VFX;
    using Ixtarex.Engine.UI.Controls;
    using Ixtarex.Aspects;
    using static Ixtarex.Engine.UI.Animation.Tween;

    public class RewardPortrait : ButtonBase, IFastAccess
    {
        private class ShowHideTweenMethodData
        {
            public float XStart;
            public float XEnd;
            public float YStart;
            public float YEnd;
            public float TweenTime;
        }

        public RewardVO RewardVO { set; private get; }
        public int Amount
        {
            set
            {
                
            }
        }

        public bool UseTapEvent { private get; set; }

        public bool UseShopIcon { private get; set; }

        public string RewardAnimationSound { private get; set; }

        private bool m_IsHoldDisabled = false;
        public bool IsHoldDisabled
        {
            private get
            {
                return m_IsHoldDisabled;
            }
            // Setting true also switches off hold on the HoldableComponent if one exists. Setting
            // false only clears the flag and does not re-enable hold. A value set before the
            // component exists is just stored.
            set
            {
                m_IsHoldDisabled = value;

                if (m_IsHoldDisabled)
                {
                    if (HoldableComponent != null)
                        HoldableComponent.IsHoldActive = false;
                }
            }
        }

        public bool AnimationFinished { get; set; }

        protected HoldableComponent HoldableComponent { get; set; }

        public RewardPortrait()
        {

        }

        override protected void Init()
        {
           
        }

        override protected void Destroy()
        {
            
        }

        /// <summary>
        /// Calls base.Destroy directly, so this class's own Destroy override is bypassed on removal
        /// from stage.
        /// </summary>
        private void RewardPortraitRemovedFromStage(System.Object sender, System.EventArgs e)
        {
            base.Destroy();
        }

        public void PlayAnimation(VFXManager vfxManager, int delay, string sound = null)
        {
            
        }

        public void FinishAnimation()
        {
            
        }

        public override void Show()
        {
            
        }

        public void ShowIconOnly()
        {
            
        }

        public void ShowIconWithFrame()
        {
            
        }

        virtual protected void RefreshData()
        {
            

        }

        virtual protected void TouchHoldHandler(object sender, TouchEventArgs touchEvent)
        {
           
        }

        virtual protected void TouchTapHandler(object sender, TouchEventArgs touchEvent)
        {
            
        }

        public void MultiplyValue(float incentivizeMultiplier)
        {
           
        }

        private void ShowHideTweenUpdateHandler(ITween tween, object param)
        {
            var g2d = Renderer.Instance;
            var viewportSize = g2d.ViewportSizePx;
            float halfW = viewportSize.X * 0.5f;
            float halfH = viewportSize.Y * 0.5f;

            var data = (ShowHideTweenMethodData)param;

            // x is the offset from XStart to the viewport centre, so halfW - x below equals XStart
            // and the parent position is tween.Value times the start point. With a 1280-pixel
            // viewport and XStart 200, x is 440, and at value 0.5 Parent.X is 100 with a scale of
            // 0.5.
            var x = halfW - data.XStart;
            var y = halfH - data.YStart;

            // Scale and position share the tween value, so at 0 the parent collapses to the origin
            // and at 1 it sits at the start point at full size. Parent must be set while the tween
            // runs.
            Parent.ScaleX = Parent.ScaleY = tween.Value;
            Parent.X = tween.Value * (halfW - x);
            Parent.Y = tween.Value * (halfH - y);

            NotificationCenter.PostNotification(ApplicationNotificationType.ItemsStageViewportSizeHasChanged);
        }

        private void ShowHideTweenStartHandler(ITween tween, object param)
        {
            Parent.Visible = true;
        }

        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            switch(token)
            {
                case 0: RewardVO = (global::UserInterface.Bridges.PlayerProfile.VO.RewardVO)value; break;
                case 1: Amount = (Int32)value; break;
                case 2: UseTapEvent = (global::System.Boolean)value; break;
                case 3: UseShopIcon = (global::System.Boolean)value; break;
                case 4: RewardAnimationSound = (String)value; break;
                case 5: IsHoldDisabled = (global::System.Boolean)value; break;
                case 6: AnimationFinished = (global::System.Boolean)value; break;
            }
        }
    }
}
