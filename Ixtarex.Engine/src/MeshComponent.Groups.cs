using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Ixtarex.Engine
{
    public partial class MeshComponent
    {
        /// <summary>
        /// A draw of the mesh: the indices (Sink) it draws, from DrawIndexOffset for
        /// DrawIndexCount, out of the vertex pool VertexPoolIndex.
        /// </summary>
        public class MeshGroup
        {
            public bool Enabled;
            public int VertexPoolIndex;
            public bool IsOpaque;
            public bool IsTransparent;
            public PrimitiveType Draw;
            public int DrawIndexOffset;
            public int DrawIndexCount;
            public Array Sink;
        }

        /// <summary>
        /// The mesh's groups by index; a group is made the first time its index is read.
        /// </summary>
        public class MeshGroups
        {
            readonly List<MeshGroup> groups = new List<MeshGroup>();

            public MeshGroup this[int index]
            {
                get
                {
                    while (groups.Count <= index)
                        groups.Add(new MeshGroup());
                    return groups[index];
                }
            }

            internal IEnumerable<MeshGroup> All { get { return groups; } }
        }

        /// <summary>
        /// The vertices that groups draw: a count of vertices, normals and colours, and the
        /// attribute streams added for them.
        /// </summary>
        class VertexPool
        {
            public int VertexCount;
            public int NormalCount;
            public int ColorCount;
            public bool Dynamic;
            public readonly Dictionary<VertexAttrib, Array> Attribs = new Dictionary<VertexAttrib, Array>();
            public readonly Dictionary<VertexAttrib, int> Components = new Dictionary<VertexAttrib, int>();
        }

        [StructLayout(LayoutKind.Sequential)]
        struct GroupVertex
        {
            public Vector3 Position;
            public Vector3 Normal;
            public Color32 Color;
        }

        private readonly MeshGroups group = new MeshGroups();
        private readonly List<VertexPool> vertexPools = new List<VertexPool>();

        public MeshGroups Group
        {
            get { return group; }
        }

        /// <summary>
        /// The colour of the groups' vertices that have no colour of their own in the pool.
        /// </summary>
        public Color Material2BaseColor { get; set; }

        /// <summary>
        /// The number of normals and of colours that the pool's vertices take from their streams.
        /// </summary>
        public int NormalCount
        {
            get { return CurrentVertexPool.NormalCount; }
            set { CurrentVertexPool.NormalCount = value; }
        }

        public int ColorCount
        {
            get { return CurrentVertexPool.ColorCount; }
            set { CurrentVertexPool.ColorCount = value; }
        }

        /// <summary>
        /// The pool that VertexCount, NormalCount, ColorCount and AddVertexAttrib fill: the last
        /// one, made when there is none.
        /// </summary>
        private VertexPool CurrentVertexPool
        {
            get
            {
                if (vertexPools.Count == 0)
                    vertexPools.Add(new VertexPool());
                return vertexPools[vertexPools.Count - 1];
            }
        }

        /// <summary>
        /// Gives the pool the stream of an attribute (components values an element), then builds
        /// the mesh's parts again from the enabled groups.
        /// </summary>
        public void AddVertexAttrib(VertexAttrib attrib, int components, Array data, bool dynamic)
        {
            VertexPool pool = CurrentVertexPool;
            pool.Attribs[attrib] = data;
            pool.Components[attrib] = components;
            pool.Dynamic = dynamic;
            UpdateGroupParts();
        }

        /// <summary>
        /// One part an enabled group: its pool's vertices (positions, normals up to NormalCount,
        /// colours up to ColorCount, else Material2BaseColor) and the indices it draws.
        /// </summary>
        private void UpdateGroupParts()
        {
            RemoveMesh();
            foreach (MeshGroup meshGroup in group.All)
            {
                if (!meshGroup.Enabled)
                    continue;

                VertexPool pool = vertexPools[meshGroup.VertexPoolIndex];
                Array normals, colors;
                pool.Attribs.TryGetValue(VertexAttrib.Normal, out normals);
                pool.Attribs.TryGetValue(VertexAttrib.Color, out colors);

                var vertices = new GroupVertex[pool.VertexCount];
                for (int i = 0; i < vertices.Length; i++)
                {
                    Color color = i < pool.ColorCount ? ((Color[])colors)[i] : Material2BaseColor;
                    vertices[i].Position = ((Vector3[])pool.Attribs[VertexAttrib.Position])[i];
                    vertices[i].Normal = i < pool.NormalCount ? ((Vector3[])normals)[i] : Vector3.Zero;
                    vertices[i].Color = new Color32(color.R, color.G, color.B, color.A);
                }

                Array indices = Array.CreateInstance(meshGroup.Sink.GetType().GetElementType(), meshGroup.DrawIndexCount);
                Array.Copy(meshGroup.Sink, meshGroup.DrawIndexOffset, indices, 0, meshGroup.DrawIndexCount);

                IMeshPart<GroupVertex> part = CreateMeshPart<GroupVertex>(meshGroup.Draw, vertices.Length, indices.Length, null, pool.Dynamic);
                part.SetVertices(vertices);
                if (indices is ushort[])
                    part.SetIndices((ushort[])indices);
                else
                    part.SetIndices((int[])indices);
            }
        }
    }
}
