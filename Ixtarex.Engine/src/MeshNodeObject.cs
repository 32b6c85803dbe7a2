using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Ixtarex.Engine
{
    /// <summary>
    /// Geometry that a mesh component builds itself, item by item (a blob shadow an item): Alloc
    /// makes room for the items of a frame, each read of Vertices starts the next item (nine
    /// vertices: eight round its rim and its centre) and CustomData is the data the shader reads
    /// of that item's vertices. MeshComponent.UpdateNodeObjectTransformAsIdentity makes the mesh
    /// of what was added.
    /// </summary>
    public class MeshNodeObject
    {
        const int VerticesPerItem = 9;
        const int CustomDataPerItem = 11;
        const int IndicesPerItem = 24;

        Vector3[] vertices = new Vector3[0];
        Vector3[] customData = new Vector3[0];
        int[] indices = new int[0];
        int count;

        /// <summary>
        /// A vertex of the mesh: its position and the data the shader reads.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        internal struct Vertex
        {
            public Vector3 Position;
            public Vector3 CustomData;
        }

        /// <summary>
        /// The mesh made of the node object; null until one is made, and after it is released.
        /// </summary>
        public Mesh Mesh { get; set; }

        /// <summary>
        /// The material the mesh is drawn with.
        /// </summary>
        public Material Material { get; set; }

        /// <summary>
        /// Makes room for capacity items and starts again from none.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Alloc(int capacity)
        {
            if (vertices.Length != capacity * VerticesPerItem)
            {
                vertices = new Vector3[capacity * VerticesPerItem];
                customData = new Vector3[capacity * CustomDataPerItem];
            }
            count = 0;
        }

        /// <summary>
        /// The triangles of the items, as GenerateIndices gives them for the capacity.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetIndices(int[] indices)
        {
            this.indices = indices;
        }

        /// <summary>
        /// The nine vertex positions of the next item, which this read starts.
        /// </summary>
        public ArraySegment<Vector3> Vertices
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                count++;
                return new ArraySegment<Vector3>(vertices, (count - 1) * VerticesPerItem, VerticesPerItem);
            }
        }

        /// <summary>
        /// The data of the vertices of the item last started, one entry a vertex, in their order;
        /// the entries past the ninth are kept beside them.
        /// </summary>
        public ArraySegment<Vector3> CustomData
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return new ArraySegment<Vector3>(customData, (count - 1) * CustomDataPerItem, CustomDataPerItem); }
        }

        /// <summary>
        /// The number of vertices of the items added since Alloc.
        /// </summary>
        internal int VertexCount
        {
            get { return count * VerticesPerItem; }
        }

        /// <summary>
        /// The number of indices that draw the items added since Alloc.
        /// </summary>
        internal int IndexCount
        {
            get { return System.Math.Min(count * IndicesPerItem, indices.Length); }
        }

        /// <summary>
        /// The vertices of the items added since Alloc, with their data.
        /// </summary>
        internal Vertex[] GetVertices()
        {
            var result = new Vertex[VertexCount];
            for (int i = 0; i < result.Length; i++)
            {
                result[i].Position = vertices[i];
                result[i].CustomData = customData[(i / VerticesPerItem) * CustomDataPerItem + i % VerticesPerItem];
            }
            return result;
        }

        /// <summary>
        /// The indices that draw the items added since Alloc.
        /// </summary>
        internal int[] GetIndices()
        {
            var result = new int[IndexCount];
            Array.Copy(indices, result, result.Length);
            return result;
        }

        /// <summary>
        /// The triangles of capacity items: eight an item, from its centre (its ninth vertex) to
        /// each side of its rim.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int[] GenerateIndices(int capacity)
        {
            var result = new int[IndicesPerItem * capacity];
            for (int item = 0, i = 0; item < capacity; item++)
            {
                for (int side = 0; side < 8; side++)
                {
                    result[i++] = VerticesPerItem * item + 8;
                    result[i++] = VerticesPerItem * item + side;
                    result[i++] = VerticesPerItem * item + (side + 1) % 8;
                }
            }
            return result;
        }
    }
}
