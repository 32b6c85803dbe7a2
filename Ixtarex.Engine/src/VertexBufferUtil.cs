using System;
using System.Runtime.InteropServices;

namespace Ixtarex.Engine
{
    /// <summary>
    /// Layout of the vertex types that meshes hand to the engine's buffers.
    /// </summary>
    public static class VertexBufferUtil
    {
        /// <summary>
        /// An index buffer of whole numbers (16 or 32 bits an index).
        /// </summary>
        public static bool IsIntegerType(glitch.video.E_INDEX_TYPE type)
        {
            return type == glitch.video.E_INDEX_TYPE.EIT_16BIT || type == glitch.video.E_INDEX_TYPE.EIT_32BIT;
        }

        /// <summary>
        /// An index buffer of 16-bit indices (ushort).
        /// </summary>
        public static bool IsUShortType(glitch.video.E_INDEX_TYPE type)
        {
            return type == glitch.video.E_INDEX_TYPE.EIT_16BIT;
        }

        /// <summary>
        /// The size of one element of the type as the buffer holds it, and the alignment of its
        /// largest field (its own size for a type without fields).
        /// </summary>
        public static void GetIBMemberInfo(Type type, out int size, out int alignment)
        {
            if (type.IsEnum)
                type = Enum.GetUnderlyingType(type);
            size = Marshal.SizeOf(type);
            alignment = size;
            if (type.IsPrimitive)
                return;

            alignment = 1;
            foreach (var field in type.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic))
            {
                int fieldSize;
                int fieldAlignment;
                GetIBMemberInfo(field.FieldType, out fieldSize, out fieldAlignment);
                alignment = System.Math.Max(alignment, fieldAlignment);
            }
        }
    }
}
