using System;

namespace Ixtarex.Engine
{
    /// <summary>
    /// A part of a mesh with its own vertex, index and material buffers.
    /// </summary>
    public interface IMeshPart
    {
        Type VertexType { get; }

        PrimitiveType PrimitiveType { get; }

        int PrimitiveCount { set; }

        Material Material { set; }

        void SetVertices(Array vertices);

        void SetIndices(int[] indices);

        void SetIndices(ushort[] indices);

        void SetBoundingBox(AxisBox3 boundingBox);
    }

    /// <summary>
    /// A mesh part whose vertices are of one struct type.
    /// </summary>
    public interface IMeshPart<T> : IMeshPart where T : struct
    {
        void SetVertices(T[] vertices);
    }
}
