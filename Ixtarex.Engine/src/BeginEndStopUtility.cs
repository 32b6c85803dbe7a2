using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
    /// <summary>
    /// Stops the objects of a world when it stops running.
    /// </summary>
    internal class BeginEndStopUtility
    {
        private readonly World world;

        public BeginEndStopUtility(World world)
        {
            this.world = world;
        }

        /// <summary>
        /// The objects stop, from the root down.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void BeginStop()
        {
            world.Root.OnStop();
        }
    }
}
