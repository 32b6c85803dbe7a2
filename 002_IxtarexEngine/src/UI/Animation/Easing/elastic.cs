namespace Ixtarex.Engine.UI.Animation.Easing
{
    /// <summary>
    /// Container for the elastic family of easing curves.
    /// </summary>
    public class Elastic
    {
    }
}
