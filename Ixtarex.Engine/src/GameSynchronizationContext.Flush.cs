namespace Ixtarex.Engine
{
    /// <summary>
    /// Running what was posted to a context (GameSynchronizationContext is not partial, so the
    /// member stands beside it).
    /// </summary>
    public static class GameSynchronizationContextFlush
    {
        extension(GameSynchronizationContext context)
        {
            /// <summary>
            /// The work queued on the context (delayed items included) runs now, on the calling
            /// thread, as in a frame's ExecuteItems.
            /// </summary>
            public void Flush()
            {
                context.ExecuteItems();
            }
        }
    }
}
