namespace Ixtarex.Engine.UI.Flash.Filters
{
    /// <summary>
    /// Extends BlurFilter with a glow color, an inner-glow switch and a strength.
    /// </summary>
    public class GlowFilter : Ixtarex.Engine.UI.Flash.Filters.BlurFilter
    {
        public Ixtarex.Engine.Color32 Color
        {
            set
            {
            }
        }

        public bool InnerGlow
        {
            set
            {
            }
        }

        public float Strength
        {
            set
            {
            }
        }
    }
}
