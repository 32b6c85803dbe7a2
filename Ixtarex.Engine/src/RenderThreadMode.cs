namespace Ixtarex.Engine
{
    /// <summary>
    /// How the application renders: on the game thread or on a render thread of its own.
    /// </summary>
    public enum RenderThreadMode
    {
    }
}
