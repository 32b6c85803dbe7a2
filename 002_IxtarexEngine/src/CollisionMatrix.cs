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
    }
}
