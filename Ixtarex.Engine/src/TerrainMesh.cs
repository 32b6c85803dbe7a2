using System;
using System.Runtime.CompilerServices;
using Texture2D = Ixtarex.Engine.Texture;

namespace Ixtarex.Engine
{
    /// <summary>
    /// Manages the terrain vertex and index buffers.
    /// </summary>
    class TerrainMesh : IDisposable
    {
        int vertexSize;
        int cellSize;

        /// <summary>
        /// Patch count and patch size describe how the grid is split.
        /// </summary>
        int patchCount;
        int patchSize;

        Texture2D gridTexture;

        /// <summary>
        /// The mesh part of the grid on the terrain component.
        /// </summary>
        IMeshPart<Vector3> part;

        /// <summary>
        /// Back-reference to the owning component.
        /// </summary>
        TerrainComponent terrain;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TerrainMesh(TerrainComponent terrain) { this.terrain = terrain; }
        
        /// <summary>
        /// Rebuild and UpdateVertices are both public. BuildVertices and InitGridTexture are
        /// private steps.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Rebuild()
        {
            BuildVertices();
            UpdateVertices();
        }

        /// <summary>
        /// The grid's positions from the heights, scaled by the terrain's scale: x and z run along
        /// the map, y is the height. The bounding box follows.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateVertices()
        {
            if (part == null)
                return;

            HeightMap heights = terrain.Heights;
            Vector3 scale = terrain.Scale;
            var vertices = new Vector3[vertexSize * vertexSize];
            for (int y = 0; y < vertexSize; y++)
                for (int x = 0; x < vertexSize; x++)
                    vertices[y * vertexSize + x] = new Vector3(x * scale.X, heights.GetHeight(x, y) * scale.Y, y * scale.Z);
            part.SetVertices(vertices);
            // The grid draws two triangles a cell, whatever the vertex count gave.
            part.PrimitiveCount = cellSize * cellSize * 2;
            terrain.UpdateBoundingBox();
        }
        
        /// <summary>
        /// A new grid part of the height map's size: two triangles a cell.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void BuildVertices()
        {
            vertexSize = terrain.Heights.Size;
            cellSize = vertexSize - 1;
            terrain.RemoveMesh();
            part = null;
            if (cellSize < 1)
                return;

            var indices = new ushort[cellSize * cellSize * 6];
            int i = 0;
            for (int y = 0; y < cellSize; y++)
            {
                for (int x = 0; x < cellSize; x++)
                {
                    ushort corner = (ushort)(y * vertexSize + x);
                    indices[i++] = corner;
                    indices[i++] = (ushort)(corner + vertexSize);
                    indices[i++] = (ushort)(corner + 1);
                    indices[i++] = (ushort)(corner + 1);
                    indices[i++] = (ushort)(corner + vertexSize);
                    indices[i++] = (ushort)(corner + vertexSize + 1);
                }
            }
            part = terrain.CreateMeshPart<Vector3>(PrimitiveType.Triangles, vertexSize * vertexSize, indices.Length);
            part.SetIndices(indices);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitGridTexture() { }

        /// <summary>
        /// The map holds the new height already; the grid's positions are given again.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetHeight(int x, int y, float h) { UpdateVertices(); }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            if (part != null)
            {
                terrain.RemoveMesh();
                part = null;
            }
        }
    }

}
