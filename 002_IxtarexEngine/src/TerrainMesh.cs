using System;
using System.Runtime.CompilerServices;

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
        /// Back-reference to the owning component.
        /// </summary>
        TerrainComponent terrain;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TerrainMesh(TerrainComponent terrain) { }
        
        /// <summary>
        /// Rebuild and UpdateVertices are both public. BuildVertices and InitGridTexture are
        /// private steps.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Rebuild() { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateVertices() { }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void BuildVertices() { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitGridTexture() { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetHeight(int x, int y, float h) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose() { }
    }

}
