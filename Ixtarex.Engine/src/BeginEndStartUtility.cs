using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
    /// <summary>
    /// Starts the objects of a world when it starts running.
    /// </summary>
    internal class BeginEndStartUtility
    {
        private readonly World world;

        public BeginEndStartUtility(World world)
        {
            this.world = world;
        }

        /// <summary>
        /// The objects start, then post-start, from the root down.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void BeginStart()
        {
            world.Root.OnStart();
            world.Root.OnPostStart();
        }
    }
}
