using System.Collections.Generic;
using Ixtarex.Engine.Physics;

namespace Ixtarex.Engine
{
    public class CollisionMatrix
    {
        /// <summary>
        /// One mask a layer: bit n of Data[layer] set means that layer collides with layer n.
        /// </summary>
        [Templates.TemplateIgnore(false)]
        public int[] Data;
        public CollisionMask this[CollisionLayer index] { set { Data[(int)index] = (int)value; } }
        public bool this[CollisionLayer indexA, CollisionLayer indexB]
        {
            get { return (Data[(int)indexA] & (1 << (int)indexB)) != 0; }
            set
            {
                if (value)
                    Data[(int)indexA] |= 1 << (int)indexB;
                else
                    Data[(int)indexA] &= ~(1 << (int)indexB);
            }
        }

        public CollisionMatrix()
        {
            Data = new int[32];
        }

        /// <summary>
        /// The layers' names by position (the physics component's game layers).
        /// </summary>
        [Templates.TemplateIgnore(true)]
        public List<string> Layers { get; set; } = new List<string>();

        /// <summary>
        /// The entry of the layers of these names: null when the first does not collide with the
        /// second, else the set of the two layers.
        /// </summary>
        public object GetValue(string layerA, string layerB)
        {
            int indexA = Layers.IndexOf(layerA);
            int indexB = Layers.IndexOf(layerB);
            if (indexA < 0 || indexB < 0 || !this[(CollisionLayer)indexA, (CollisionLayer)indexB])
                return null;
            return new Layer32(Layers, (1 << indexA) | (1 << indexB));
        }
    }
}
