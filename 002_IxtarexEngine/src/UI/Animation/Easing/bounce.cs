namespace Ixtarex.Engine.UI.Animation.Easing
{
    /// <summary>
    /// Container for the bounce family of easing curves.
    /// </summary>
    public class Bounce
    {
    }
}
