namespace UserInterface.Controls.FreemiumBar.Controls
{
    using Ixtarex.Engine.UI.Flash.Display;
    using UserInterface.Utilities;

    /// <summary>
    /// The half of NavigationPanelButton that holds its lock switches and its notification tint.
    /// </summary>
    public partial class NavigationPanelButton
    {
        /// <summary>
        /// A button that takes no hold is not pressed; one that takes no tap is not tapped.
        /// </summary>
        public bool IsHoldDisabled { get; set; }
        public bool IsTapDisabled { get; set; }

        protected override void TouchBeginHandler(object sender, TouchEventArgs touchEvent)
        {
            if (IsHoldDisabled)
                return;
            base.TouchBeginHandler(sender, touchEvent);
        }

        protected override void TouchTapHandler(object sender, TouchEventArgs touchEvent)
        {
            if (IsTapDisabled)
                return;
            base.TouchTapHandler(sender, touchEvent);
        }

        private NotificationTint colorTransformTint;

        /// <summary>
        /// The flash of the button when a notification comes.
        /// </summary>
        private NotificationTint ColorTransformTint
        {
            get { return colorTransformTint ?? (colorTransformTint = new NotificationTint(this)); }
        }

        /// <summary>
        /// Tints the button white and back once each Start.
        /// </summary>
        private class NotificationTint
        {
            private readonly DisplayObject target;

            public NotificationTint(DisplayObject target)
            {
                this.target = target;
            }

            public void Start()
            {
                TweenMax.To(target, 0.3f, new { Tint = 0xFFFFFF, Repeat = 1, UseYoyo = true });
            }
        }
    }
}
