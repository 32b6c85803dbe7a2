namespace Ixtarex.Engine.UI.Animation.Easing
{
    /// <summary>
    /// Container for the exponential family of easing curves.
    /// </summary>
    public class Exponential
    {
    }
}
