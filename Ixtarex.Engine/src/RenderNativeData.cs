using System;

namespace Ixtarex.Engine
{
    /// <summary>
    /// What the renderer draws for one native display element: the native object (bitmap, text
    /// field, vector shape, video, world view) whose mesh it takes.
    /// </summary>
    public class RenderNativeData : INativeReference
    {
        private IntPtr self;

        IntPtr INativeReference.Self
        {
            get { return self; }
        }

        public INativeReference MeshData { get; private set; }

        public void SetMeshData(INativeReference meshData)
        {
            MeshData = meshData;
        }
    }

    /// <summary>
    /// What the renderer draws for one shape of a movie.
    /// </summary>
    public class RenderShapeData
    {
    }
}
