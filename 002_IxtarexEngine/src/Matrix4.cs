using System.Runtime.InteropServices;

namespace Ixtarex.Engine
{
    /// <summary>
    /// A 4x4 float matrix as the native engine passes it by value: sixteen floats, row after row.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct Matrix4
    {
        public float M11, M12, M13, M14;
        public float M21, M22, M23, M24;
        public float M31, M32, M33, M34;
        public float M41, M42, M43, M44;

        public static readonly Matrix4 Identity = new Matrix4 { M11 = 1f, M22 = 1f, M33 = 1f, M44 = 1f };
    }
}
