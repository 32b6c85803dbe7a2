using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
    /// <summary>
    /// The running frame's time (Time is Ixtarex.Engine.Math's, the frame the engine's, so they are written here).
    /// </summary>
    public static class TimeFrame
    {
        extension(Time)
        {
            /// <summary>
            /// The time of the running frame: the running world's delta time (zero while no world
            /// runs).
            /// </summary>
            public static Time frame
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get
                {
                    World world = GameApplication.Instance != null ? GameApplication.Instance.World : null;
                    return world != null ? world.DeltaTime : Time.Zero;
                }
            }

            /// <summary>
            /// The number of the running frame (the application's frame counter).
            /// </summary>
            public static int frameId
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get { return GameApplication.Instance.FrameCounter; }
            }
        }
    }
}
