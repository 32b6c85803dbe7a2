using System;

namespace Ixtarex.Engine
{
    /// <summary>
    /// A camera as the renderer knows it (CameraComponent is not partial, so the member stands
    /// beside it).
    /// </summary>
    public static class CameraComponentCameraInfo
    {
        extension(CameraComponent camera)
        {
            /// <summary>
            /// The camera's renderer side: its native camera.
            /// </summary>
            public CameraInfo CameraInfo
            {
                get { return new CameraInfo(((INativeReference)camera).Self); }
            }
        }
    }

    /// <summary>
    /// A camera on the renderer's side: Camera is its native handle, which tells cameras apart.
    /// </summary>
    public struct CameraInfo
    {
        public readonly IntPtr Camera;

        public CameraInfo(IntPtr camera)
        {
            Camera = camera;
        }
    }
}
