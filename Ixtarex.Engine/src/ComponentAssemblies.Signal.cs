using System;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
    public static partial class ComponentAssemblies
    {
        /// <summary>
        /// The handler runs after each reload of the game assemblies (GameAssemblyReloaded).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Signal(Action handler)
        {
            GameAssemblyReloaded += (sender, e) => handler();
        }
    }
}
