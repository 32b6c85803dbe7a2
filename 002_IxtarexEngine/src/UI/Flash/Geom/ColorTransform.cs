using System.ComponentModel;

namespace Ixtarex.Engine.UI.Flash.Geom
{
    /// <summary>
    /// As a struct it is copied on assignment, so changing Alpha on a copy does not affect the
    /// original.
    /// </summary>
    [System.ComponentModel.TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
    public struct ColorTransform
    {
        /// <summary>
        /// Takes one Vector2 per channel, in the order red, green, blue, alpha.
        /// </summary>
        public ColorTransform(Ixtarex.Engine.Vector2 r, Ixtarex.Engine.Vector2 g, Ixtarex.Engine.Vector2 b, Ixtarex.Engine.Vector2 a)
        {
        }

        public float Alpha
        {
            set
            {
            }
        }

        public ColorTransform(float[] data)
        {
        }

        static ColorTransform()
        {
        }
    }
}
