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
}
