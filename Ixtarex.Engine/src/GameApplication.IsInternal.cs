namespace Ixtarex.Engine
{
    /// <summary>
    /// The kind of build the application runs in (GameApplication is not partial, so the member
    /// stands beside it).
    /// </summary>
    public static class GameApplicationIsInternal
    {
        extension(GameApplication)
        {
            /// <summary>
            /// True in an internal (development) build of the engine, where assertions stop the
            /// program; false in a release build.
            /// </summary>
            public static bool IsInternal
            {
                get { return PlatformInfo.IsDevelopment; }
            }
        }
    }
}
