using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
    public partial class World
    {
        /// <summary>
        /// One update of the world run by the render thread itself, outside the main loop (the
        /// debugger's pause loop, ResumeNow): the world's Update with that step.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateFromRenderThread(float dt)
        {
            Update(dt);
        }
    }
}
