/*
 * Wraps a native broad-phase border object for managed code, holding its pointer with auto-destroy
 * and disposed flags behind IDisposable and INativeReference, and offers a static way to hand
 * native code an exit callback.
 */
using Ixtarex.Templates;
using System;
using System.Runtime.InteropServices;

namespace Ixtarex.Engine
{
    public class BroadPhaseBorder : IDisposable, INativeReference
    {
        [TemplateIgnore(true)]
        private IntPtr self;
        private Action disposingHandler;
        private bool autoDestroy;
        private bool disposed;

        /// <summary>
        /// The callback gets a pointer to a physics object component; since the delegate is
        /// marshaled to native code as a function pointer, the instance passed in must stay
        /// referenced while native code can call it.
        /// </summary>
        public delegate void OnExitFunction(IntPtr physicsObjectComponent);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void BroadPhaseBorder_Destruct(IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void BroadPhaseBorder_RegisterExitFunction(OnExitFunction onExit);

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

        public static void RegisterExitFunction(OnExitFunction onExit) {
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
