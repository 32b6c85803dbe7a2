namespace Ixtarex.Engine.UI.Animation.Easing
{
    /// <summary>
    /// Container for the quadratic family of easing curves.
    /// </summary>
    public class Quadratic
    {
    }
}
