namespace Ixtarex.Engine.UI.Animation.Easing
{
    /// <summary>
    /// Container for the linear easing curve.
    /// </summary>
    public class Linear
    {
    }
}
