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
        public HeightMap(int size) { Size = size; }
        
        /// <summary>
        /// The number of heights on a side; setting it makes a flat map of that size.
        /// </summary>
        public int Size
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return size; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                size = value;
                heights = new float[size, size];
                divergences = new float[size, size];
            }
        }

        /// <summary>
        /// Expects a raw file, the format TerrainComponent.HeightMapFile filters for with *.raw:
        /// a square of 16-bit little-endian heights, row after row, read as 0 to 1.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void LoadRawFile(string fileName)
        {
            byte[] data = System.IO.File.ReadAllBytes(fileName);
            int side = (int)System.Math.Sqrt(data.Length / 2);
            if (side * side * 2 != data.Length)
                throw new System.IO.InvalidDataException("A raw height map holds a square of 16-bit heights: " + fileName);

            Size = side;
            for (int y = 0; y < side; y++)
                for (int x = 0; x < side; x++)
                    heights[x, y] = System.BitConverter.ToUInt16(data, 2 * (y * side + x)) / (float)ushort.MaxValue;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Clear()
        {
            if (heights != null)
                System.Array.Clear(heights, 0, heights.Length);
        }

        /// <summary>
        /// Private step, reachable only from inside HeightMap.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void GenerateGradients() { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void GenerateDivergences() { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetHeight(int x, int y, float height) { heights[x, y] = height; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public float GetHeight(int x, int y) { return heights[x, y]; }
    }

}
