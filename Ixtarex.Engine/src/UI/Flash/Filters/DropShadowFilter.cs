namespace Ixtarex.Engine.UI.Flash.Filters
{
    /// <summary>
    /// A glow drawn at a distance and angle from the object; the glow's own values go to GlowFilter.
    /// </summary>
    public class DropShadowFilter : Ixtarex.Engine.UI.Flash.Filters.GlowFilter
    {
        public DropShadowFilter(float alpha, float distance, float angle, uint color, float blur, float strength, float blurX, float blurY, int quality, bool inner, bool knockout, bool hideObject)
            : base(color, alpha, blurX, blurY, strength, quality, inner, knockout)
        {
        }
    }
}
