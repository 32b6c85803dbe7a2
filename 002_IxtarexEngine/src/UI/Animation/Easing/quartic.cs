namespace Ixtarex.Engine.UI.Animation.Easing
{
    /// <summary>
    /// Container for the quartic family of easing curves.
    /// </summary>
    public class Quartic
    {
    }
}
