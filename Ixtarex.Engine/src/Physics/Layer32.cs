using System.Collections.Generic;

namespace Ixtarex.Engine.Physics
{
    /// <summary>
    /// A set of up to 32 collision layers: bit n stands for the layer named at position n of the
    /// names (the physics component's game layers).
    /// </summary>
    public class Layer32
    {
        private readonly IList<string> names;
        private readonly int mask;

        public Layer32(IList<string> names, int mask)
        {
            this.names = names;
            this.mask = mask;
        }

        /// <summary>
        /// True when the layer of that name is in the set.
        /// </summary>
        public bool Check(string layer)
        {
            int index = names.IndexOf(layer);
            return index >= 0 && (mask & (1 << index)) != 0;
        }
    }
}
