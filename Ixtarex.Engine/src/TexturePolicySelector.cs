/*
 * Managed wrapper around native texture policy settings: a static setter sends the number of
 * mipmap levels to skip, and a static method hands native code a callback it can ask per texture
 * name. Instances also carry a native pointer with auto-destroy and disposed flags, like the
 * engine's other native wrappers.
 */
using Ixtarex.Templates;
using System;
using System.Runtime.InteropServices;

namespace Ixtarex.Engine
{
    public class TexturePolicySelector : IDisposable, INativeReference
    {
        [TemplateIgnore(true)]
        private IntPtr self;
        private Action disposingHandler;
        private bool autoDestroy;
        private bool disposed;

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void TexturePolicySelector_Destruct(IntPtr self);

        /// <summary>
        /// Takes a texture name and returns a 32-bit int to native code; the delegate passed to
        /// SetCustomMipmapSelector must stay referenced while native code may call it.
        /// </summary>
        public delegate Int32 MipmapSelectionFn(string texName);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern int TexturePolicySelector_GetSkipMipmapLevelCount();
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void TexturePolicySelector_SetSkipMipmapLevelCount(Int32 count);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void TexturePolicySelector_SetCustomMipmapSelector(MipmapSelectionFn fn);

        [TemplateIgnore(true)]
        IntPtr INativeReference.Self
        {
            get;
        }

        protected event Action Disposing
        {
            add {
            }
            remove {
            }
        }

        public static void SetCustomMipmapSelector(MipmapSelectionFn fn) {
        }

        public static Int32 SkipMipmapLevelCount
        {
            set {
            }
        }

        protected void InitSelf(IntPtr _self, bool autoDestroy = true) {
        }

        private void CloseHandle() {
        }

        void IDisposable.Dispose() {
        }

        public void Dispose() {
        }

        protected virtual void Dispose2(bool disposing) {
        }
    }
}
