namespace Ixtarex.Engine
{
    using System.Runtime.CompilerServices;

    public partial class Material
    {
        /// <summary>
        /// Lets the material go: its native material is released (Dispose).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Release()
        {
            Dispose();
        }
    }
}
