/*
 * A tooltip container with a title and body text. Once shown, it hides or destroys itself after
 * three seconds. Its options are write-only flags. The title and body text fields can be swapped
 * for other assets, and every change to assets, text or size calls UpdateLayout. Show does nothing
 * if the tooltip already has a parent. Otherwise it schedules RemoveToolTip through a delayed
 * call. With AutoDispose set, the delayed call and StageTouchEndHandler destroy it; otherwise only
 * the delayed call acts, and it only hides it.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using System.Collections.Generic;
using UserInterface.Components;

namespace UserInterface.Controls.CommonMisc
{
    public class SimpleTooltip:ContainerBase
    {
        public bool ClickToRemove
        {
            set
            {
                _clickToRemove = value;
            }
        }

        public bool AutoDispose
        {
            set
            {
                _autoDispose = value;
            }
        }

        public bool AutoSize
        {
            set
            {
                _autoSize = value;
            }
        }

        public float Margin
        {
            set
            {
                _margin = value;
            }
        }

        /// <summary>
        /// The old title leaves mc_message before the new one is added, so the message holds one
        /// title field at a time.
        /// </summary>
        public TextBase TitleAsset
        {
            set
            {
                mc_message.RemoveChild(tf_title);

                tf_title = value;

                mc_message.AddChild(tf_title);

                UpdateLayout();
            }
        }

        /// <summary>
        /// Swapped like TitleAsset. Later Text assignments write to the new field.
        /// </summary>
        public TextBase BodyTextAsset
        {
            set
            {
                mc_message.RemoveChild(tf_text);

                tf_text = value;

                mc_message.AddChild(tf_text);

                UpdateLayout();
            }
        }

        /// <summary>
        /// The body text shown.
        /// </summary>
        public string Text
        {
            set
            {
                // Writes to whichever body field is current, then lays out again for the new
                // length.
                tf_text.Text = value;

                UpdateLayout();
            }
        }

        /// <summary>
        /// The object the tip stands for.
        /// </summary>
        public DisplayObject Target { get; set; }

        protected Tween tween_delayCall;
        protected Sprite mc_message;
        protected TextBase tf_title;
        protected TextBase tf_text;

        bool _autoDispose;
        bool _autoSize;
        bool _clickToRemove;
        float _margin;

        /// <summary>
        /// The defaults give an 800 by 600 hit area with a margin of 95 and click-to-remove on.
        /// </summary>
        public SimpleTooltip(float width = 800, float height = 600, float margin = 95, bool autoDispose = false, bool clickToRemove = true)
        {
            HitRect = new Ixtarex.Engine.UI.Flash.Geom.Rectangle(0, 0, width, height);

            AutoDispose = autoDispose;
            // AutoSize always starts off and has no constructor parameter.
            AutoSize = false;
            Margin = margin;
            ClickToRemove = clickToRemove;
        }

        /// <summary>
        /// The tooltip's layout (its holder of that type's name shows), its text from the string id
        /// and its size.
        /// </summary>
        protected void SetSimpleTooltipData(string type, string textId, float width, float height)
        {
            // The holder is looked up by "mc_bg." plus the type plus "_holder", so type "info"
            // looks for mc_bg.info_holder. With ?., a missing holder is skipped.
            GetElement<Sprite>("mc_bg." + type + "_holder")?.SetVisible(true);
            tf_text.Text = UserInterface.Managers.LocalizationManager.GetString(textId);
            HitRect = new Ixtarex.Engine.UI.Flash.Geom.Rectangle(0, 0, width, height);

            UpdateLayout();
        }

        public override void Show()
        {
            if (Parent != null)
                return;

            // The 3-second timer starts before base.Show, and its tween is kept so Destroy can
            // cancel it.
            tween_delayCall = DelayCall.mt(RemoveToolTip, 3.0f);

            base.Show();
        }

        protected override void Destroy()
        {
            // Removes tweens on this object and the pending delayed call, so a scheduled
            // RemoveToolTip is cancelled.
            TweenFactory.Remove(this);

            if (tween_delayCall != null)
                TweenFactory.Remove(tween_delayCall);

            // Off the stage already when it is removed from it: then it listens to no stage.
            if (Stage != null)
                Stage.TouchEnd -= StageTouchEndHandler;
        }

        /// <summary>
        /// The delayed call's parameter is not used.
        /// </summary>
        protected void RemoveToolTip(object param)
        {
            if (_autoDispose)
                Destroy();
            else
                Hide();
        }

        /// <summary>
        /// The default arguments let this be called directly as well as used as an event handler.
        /// </summary>
        protected void StageTouchEndHandler(object sender = null, TouchEventArgs touchEvent = null)
        {
            if (_autoDispose)
                Destroy();
        }
    }
}
