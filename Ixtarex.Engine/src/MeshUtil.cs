using System;

namespace Ixtarex.Engine
{
    /// <summary>
    /// Helpers that lay out the vertices and indices of a mesh built in code, for its groups and
    /// vertex attributes (MeshComponent.Group, MeshComponent.AddVertexAttrib).
    /// </summary>
    public static class MeshUtil
    {
        /// <summary>
        /// The vertices, normals and indices of a mesh built in code, with how its group draws them.
        /// </summary>
        public class MeshDesc
        {
            public Vector3[] Vertices;
            public Vector3[] Normals;
            public int[] Indices;

            /// <summary>
            /// The number of faces that use each vertex, while normals are averaged.
            /// </summary>
            public byte[] FaceCount;

            public PrimitiveType DrawType;

            /// <summary>
            /// The number of indices drawn.
            /// </summary>
            public int Count;

            /// <summary>
            /// The bytes of a vertex component and of an index as the mesh's buffers take them.
            /// </summary>
            public int ComponentSize;
            public int IndexSize;

            /// <summary>
            /// The indices as the group's index buffer takes them: 16-bit when IndexSize is 2, else
            /// as they are.
            /// </summary>
            public Array Sink
            {
                get { return IndexSize == 2 ? (Array)Array.ConvertAll(Indices, index => (ushort)index) : Indices; }
            }
        }

        /// <summary>
        /// A zeroed int array that holds sizeInBytes bytes (rounded up to whole ints).
        /// </summary>
        public static int[] InitializeIntArray(int sizeInBytes)
        {
            return new int[(sizeInBytes + sizeof(int) - 1) / sizeof(int)];
        }

        /// <summary>
        /// A triangle list of vertexCount zeroed vertices and normals and indexCount indices, for
        /// the caller to fill.
        /// </summary>
        public static MeshDesc CreateVertexIndexDesc(int vertexCount, int indexCount, int componentSize, int indexSize)
        {
            return new MeshDesc
            {
                Vertices = new Vector3[vertexCount],
                Normals = new Vector3[vertexCount],
                FaceCount = new byte[vertexCount],
                Indices = new int[indexCount],
                DrawType = PrimitiveType.Triangles,
                Count = indexCount,
                ComponentSize = componentSize,
                IndexSize = indexSize
            };
        }

        /// <summary>
        /// A triangle list from a flat list of corners, three a triangle: each corner is a vertex
        /// of its own, indexed in order, with the normal of its triangle.
        /// </summary>
        public static MeshDesc CreateFromVector3Tris(Vector3[] triangles)
        {
            MeshDesc desc = CreateVertexIndexDesc(triangles.Length, triangles.Length, sizeof(float), sizeof(ushort));

            for (int i = 0; i < triangles.Length; i += 3)
            {
                Vector3 n = (triangles[i + 1] - triangles[i]).Cross(triangles[i + 2] - triangles[i]).Normalized;

                for (int j = i; j < i + 3; ++j)
                {
                    desc.Vertices[j] = triangles[j];
                    desc.Normals[j] = n;
                    desc.Indices[j] = j;
                    desc.FaceCount[j] = 1;
                }
            }
            return desc;
        }
    }
}
