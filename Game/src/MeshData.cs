using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Ixtarex.Engine;

namespace Game
{
    /// <summary>
    /// The kinds of vertex data a surface's buffers hold.
    /// </summary>
    public enum VertexFormat
    {
        COLOR0,
    }

    /// <summary>
    /// A handle on data that is saved and loaded with its owner.
    /// </summary>
    public class SerializableHandle<T>
    {
        public SerializableHandle(T data)
        {
            Data = data;
        }

        public T Data { get; private set; }
    }

    /// <summary>
    /// A mesh's vertex data as its surfaces. The engine keeps a mesh's vertex colours for the
    /// whole mesh (MeshComponent.VertexColors), so a mesh with vertices is one surface.
    /// </summary>
    public class MeshData
    {
        private readonly MeshComponent mesh;
        private SurfaceData surface;

        public MeshData(MeshComponent mesh)
        {
            this.mesh = mesh;
        }

        public int SurfaceCount
        {
            get { return mesh.VertexCount > 0 ? 1 : 0; }
        }

        public SurfaceData GetSurface(uint index)
        {
            return surface ?? (surface = new SurfaceData(mesh));
        }
    }

    /// <summary>
    /// One surface's vertex data: its COLOR0 buffer holds each vertex's colour as R, G, B, A
    /// bytes. A buffer filled by InFile.Read becomes the mesh's colours at the end of the
    /// section it was read in.
    /// </summary>
    public class SurfaceData
    {
        private static readonly ConditionalWeakTable<byte[], SurfaceData> buffers = new ConditionalWeakTable<byte[], SurfaceData>();

        private readonly MeshComponent mesh;
        private byte[] colors;

        public SurfaceData(MeshComponent mesh)
        {
            this.mesh = mesh;
        }

        public int VertexCount
        {
            get { return mesh.VertexCount; }
        }

        /// <summary>
        /// The bytes of one vertex in the buffers.
        /// </summary>
        public int GetVertexFormatSize()
        {
            return Marshal.SizeOf<Color32>();
        }

        public byte[] GetBuffer(VertexFormat format)
        {
            if (colors == null)
            {
                int size = GetVertexFormatSize();
                colors = new byte[VertexCount * size];
                Color[] vertexColors = mesh.VertexColors;
                for (int i = 0; vertexColors != null && i < vertexColors.Length && i < VertexCount; i++)
                {
                    colors[i * size] = vertexColors[i].R;
                    colors[i * size + 1] = vertexColors[i].G;
                    colors[i * size + 2] = vertexColors[i].B;
                    colors[i * size + 3] = vertexColors[i].A;
                }
                buffers.Add(colors, this);
            }
            return colors;
        }

        /// <summary>
        /// The colours of a surface's buffer become its mesh's.
        /// </summary>
        internal static void Apply(byte[] buffer)
        {
            SurfaceData surface;
            if (buffers.TryGetValue(buffer, out surface))
                surface.Apply();
        }

        private void Apply()
        {
            int size = GetVertexFormatSize();
            Color[] vertexColors = new Color[colors.Length / size];
            for (int i = 0; i < vertexColors.Length; i++)
                vertexColors[i] = new Color { R = colors[i * size], G = colors[i * size + 1], B = colors[i * size + 2], A = colors[i * size + 3] };
            mesh.VertexColors = vertexColors;
            mesh.GPUResourceDirty = true;
        }
    }

    public static class MeshDataExtensions
    {
        extension(MeshComponent mesh)
        {
            /// <summary>
            /// The mesh's vertex data.
            /// </summary>
            public SerializableHandle<MeshData> Mesh
            {
                get { return new SerializableHandle<MeshData>(new MeshData(mesh)); }
            }
        }
    }
}
