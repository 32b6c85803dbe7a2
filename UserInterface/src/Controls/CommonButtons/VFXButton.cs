namespace UserInterface.Controls.CommonButtons
{
    /// <summary>
    /// A button whose movie carries an effect (ready, claim, upgrade, purchase buttons).
    /// </summary>
    public class VFXButton : SimpleButton
    {
        public VFXButton()
        {
        }

        /// <summary>
        /// A button built in code over its background image (see SimpleButton).
        /// </summary>
        public VFXButton(bool animationEnabled, string background, string selectedImgPath = null, uint color = 0xFFFFFFFF, bool isCentered = false, float heightBoundRatio = 1f)
            : base(background, isCentered, heightBoundRatio)
        {
            AnimationEnabled = animationEnabled;
        }
    }
}
