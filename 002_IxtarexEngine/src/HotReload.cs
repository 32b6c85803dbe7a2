using System;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
    /// <summary>
    /// The engine's hot-reload signal: a reload of the game assemblies
    /// (ComponentAssemblies.GameAssemblyReloaded) calls the handlers given to Signal.
    /// </summary>
    public static class HotReload
    {
        /// <summary>
        /// The handler runs after each reload of the game assemblies.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Signal(Action handler)
        {
            ComponentAssemblies.GameAssemblyReloaded += (sender, e) => handler();
        }
    }
}
