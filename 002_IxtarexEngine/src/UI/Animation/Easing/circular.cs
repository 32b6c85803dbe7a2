namespace Ixtarex.Engine.UI.Animation.Easing
{
    /// <summary>
    /// Container for the circular family of easing curves.
    /// </summary>
    public class Circular
    {
    }
}
