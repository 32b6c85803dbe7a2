namespace Ixtarex.Engine.UI.Flash.Filters
{
    /// <summary>
    /// Extends BlurFilter with a glow color, an inner-glow switch and a strength.
    /// </summary>
    public class GlowFilter : Ixtarex.Engine.UI.Flash.Filters.BlurFilter
    {
        /// <summary>
        /// color is 0xRRGGBB; alpha (0 to 1) becomes the colour's alpha.
        /// </summary>
        public GlowFilter(uint color, float alpha, float blurX, float blurY, float strength, int quality, bool inner, bool knockout)
        {
            this.Color = new Ixtarex.Engine.Color32(((uint)(alpha * 255) << 24) | (color & 0xFFFFFF));
            this.Strength = strength;
            this.InnerGlow = inner;
        }

        private Ixtarex.Engine.Color32 color;
        private bool innerGlow;
        private float strength;

        public Ixtarex.Engine.Color32 Color
        {
            get
            {
                return color;
            }
            set
            {
                color = value;
            }
        }

        public bool InnerGlow
        {
            get
            {
                return innerGlow;
            }
            set
            {
                innerGlow = value;
            }
        }

        public float Strength
        {
            get
            {
                return strength;
            }
            set
            {
                strength = value;
            }
        }
    }
}
