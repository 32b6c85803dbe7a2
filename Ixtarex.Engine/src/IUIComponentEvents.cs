namespace Ixtarex.Engine
{
    /// <summary>
    /// Marks a class whose objects take the events of the UI components (SceneNode).
    /// </summary>
    public interface IUIComponentEvents
    {
    }
}
