namespace Ixtarex.Engine.UI.Animation.Easing
{
    /// <summary>
    /// Container for the quintic family of easing curves.
    /// </summary>
    public class Quintic
    {
    }
}
