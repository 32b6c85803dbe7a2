namespace Ixtarex.Engine.UI.Animation.Easing
{
    /// <summary>
    /// Container for the cubic family of easing curves.
    /// </summary>
    public class Cubic
    {
    }
}
