using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Ixtarex.Engine
{
    /// <summary>
    /// The engine's resources that live on the graphics device (textures, targets, buffers): the
    /// device loses them with its context, and they are made again when the context comes back.
    /// </summary>
    public static class DeviceDepdendantResourceProxy
    {
        [DllImport("__Internal", EntryPoint = "DeviceDepdendantResourceProxy_ContextRestore", CallingConvention = CallingConvention.Cdecl)]
        private static extern void DeviceDepdendantResourceProxy_ContextRestore();

        /// <summary>
        /// Makes every device resource again on the restored context.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ContextRestore()
        {
            DeviceDepdendantResourceProxy_ContextRestore();
        }
    }
}
