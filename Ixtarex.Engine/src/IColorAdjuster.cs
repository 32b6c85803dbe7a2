namespace Ixtarex.Engine
{
    /// <summary>
    /// A component that adjusts the colours of the rendered image.
    /// </summary>
    public interface IColorAdjuster
    {
        /// <summary>
        /// The colour correction with this adjustment applied.
        /// </summary>
        ColorAdjustParameters Adjust(ColorAdjustParameters parameters);
    }
}
