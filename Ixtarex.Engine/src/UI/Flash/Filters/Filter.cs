namespace Ixtarex.Engine.UI.Flash.Filters
{
    /// <summary>
    /// A bitmap filter a display object is drawn through.
    /// </summary>
    public abstract class Filter
    {
    }

    public class BlurFilter : Filter
    {
    }

    /// <summary>
    /// What a bitmap without filters of its own is drawn through: its colours as they are.
    /// </summary>
    public class ColorAdjustFilter : Filter
    {
    }
}
