namespace Ixtarex.Engine.UI.Animation.Easing
{
    /// <summary>
    /// Container for the sine family of easing curves.
    /// </summary>
    public class Sine
    {
    }
}
