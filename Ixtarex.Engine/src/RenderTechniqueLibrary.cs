using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
    /// <summary>
    /// The render techniques by name: each is a material loaded once and kept, that the effects
    /// make their own materials of (new Material(technique)).
    /// </summary>
    public static class RenderTechniqueLibrary
    {
        private static readonly Dictionary<string, Material> techniques = new Dictionary<string, Material>();

        /// <summary>
        /// The technique of that name, loaded on the first call; null when none of that name loads.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Material Find(string name)
        {
            lock (techniques)
            {
                Material technique;
                if (!techniques.TryGetValue(name, out technique))
                    techniques[name] = technique = Material.Load(name);
                return technique;
            }
        }
    }
}
