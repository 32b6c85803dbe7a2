using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
    /// <summary>
    /// Stores 2D floating-point data.
    /// </summary>
    public class HeightMap
    {
        int size;
        float[,] heights;
        /// <summary>
        /// Kept next to heights as a second grid of the same kind of data.
        /// </summary>
        float[,] divergences;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public HeightMap() { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public HeightMap(int size) { }
        
        public int Size { [MethodImpl(MethodImplOptions.NoInlining)]set { } }

        /// <summary>
        /// Expects a raw file, the format TerrainComponent.HeightMapFile filters for with *.raw.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void LoadRawFile(string fileName) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Clear() { }

        /// <summary>
        /// Private step, reachable only from inside HeightMap.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void GenerateGradients() { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void GenerateDivergences() { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetHeight(int x, int y, float height) { }
    }

}
