namespace Ixtarex.Engine
{
    /// <summary>
    /// Whether a world's simulation runs. It crosses to the native engine as its integer value
    /// (GameApplication_SetPlayMode_private).
    /// </summary>
    public enum PlayMode
    {
        Stop = 0,
        Play = 1,
        Pause = 2,
    }
}
