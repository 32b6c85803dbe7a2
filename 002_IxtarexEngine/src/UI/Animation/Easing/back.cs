namespace Ixtarex.Engine.UI.Animation.Easing
{
    /// <summary>
    /// Container for the back family of easing curves.
    /// </summary>
    public class Back
    {
    }
}
