/*
 * Gives native access to memory figures: allocation totals and several VRAM counts come back as
 * ints, and the test result and per-file texture figures come back as pointers. The instance side
 * wraps a native handle. InitSelf stores the handle and attaches a destroy handler only when
 * autoDestroy is true, so the handle is kept but never destroyed in the other case. Disposal goes
 * through IDisposable once and calls the handler from Dispose2. The class never calls InitSelf
 * itself, so a plain new instance holds a zero handle.
 */
namespace Ixtarex.Engine
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using Ixtarex.Templates;
    
    public unsafe class MemoryMonitor : IDisposable, INativeReference
    {
        
        [TemplateIgnore(true)]
        #region Fields - private
        private IntPtr self = IntPtr.Zero;
        private Action disposingHandlers;
        private Boolean autoDestroy;
        #endregion
        
        #region Fields - private
        private Boolean disposed;
        #endregion
        
        #region DllImports
        [DllImport("__Internal", EntryPoint="MemoryMonitor_Destruct", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void MemoryMonitor_Destruct(IntPtr self);
        
        /// <summary>
        /// Returns a raw pointer; this class neither reads nor frees the memory it points to.
        /// </summary>
        [DllImport("__Internal", EntryPoint="MemoryMonitor_GetMemoryTestResult", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern IntPtr MemoryMonitor_GetMemoryTestResult();
        
        /// <summary>
        /// Each count comes back as a 32-bit int, so a figure can be at most 2,147,483,647.
        /// </summary>
        [DllImport("__Internal", EntryPoint="MemoryMonitor_GetTotalMemoryAllocated", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern Int32 MemoryMonitor_GetTotalMemoryAllocated();
        
        [DllImport("__Internal", EntryPoint="MemoryMonitor_GetTextureVRAMByFile", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern IntPtr MemoryMonitor_GetTextureVRAMByFile();
        
        [DllImport("__Internal", EntryPoint="MemoryMonitor_GetBufferVRAM", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern Int32 MemoryMonitor_GetBufferVRAM();
        
        [DllImport("__Internal", EntryPoint="MemoryMonitor_GetTextureVRAM", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern Int32 MemoryMonitor_GetTextureVRAM();
        
        [DllImport("__Internal", EntryPoint="MemoryMonitor_GetRenderBufferVRAM", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern Int32 MemoryMonitor_GetRenderBufferVRAM();
        
        [DllImport("__Internal", EntryPoint="MemoryMonitor_GetMSAAVRAM", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern Int32 MemoryMonitor_GetMSAAVRAM();
        #endregion
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void InitSelf(IntPtr _self, Boolean autoDestroy = true)
        {
            this.self = _self;
            this.autoDestroy = autoDestroy;
            // Unlike the similar wrappers in the same namespace, no handler is attached for a
            // handle that will not be destroyed. For example, after InitSelf(h, false) the
            // Disposing list stays null and Dispose2 has nothing to run.
            if ( autoDestroy )
            {
                this.CloseHandle();
            }
        }
        
        #region Methods
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CloseHandle()
        {
            // The handle is copied when CloseHandle runs, which here happens only from InitSelf
            // with autoDestroy true.
            var tempSelf = this.self;
            Disposing -= CloseHandle;
            Disposing += delegate {
                if ( IntPtr.Zero != tempSelf )
                {
                    MemoryMonitor_Destruct(tempSelf);
                    // Zeroing the captured copy means a second run of this handler does not
                    // destroy the handle again.
                    tempSelf = IntPtr.Zero;
                }
            };
        }
        
        #endregion
        #region Interface INativeReference
        [TemplateIgnore(true)]
        IntPtr INativeReference.Self
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
				return this.self;
			}
        }
        #endregion
        #region Events
        protected event Action Disposing
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                this.disposingHandlers += value;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                this.disposingHandlers -= value;
            }
        }
        #endregion
        #region Interface IDisposable
        [MethodImpl(MethodImplOptions.NoInlining)]
        void IDisposable.Dispose()
        {
			if (!this.disposed)
			{
				// Set before Dispose2 runs, so Dispose2 is reached at most once per object.
				this.disposed = true;
				this.Dispose2(true);
				GC.SuppressFinalize(this);
			}
        }
        #endregion
        
        #region Methods
        /// <summary>
        /// Empty; only disposal through the IDisposable interface, such as a using statement, can
        /// reach the destroy handler.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
        }
        #endregion
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void Dispose2(Boolean disposing)
        {
			// Both checks hold only after InitSelf(h, true), because only that call attaches a
			// handler here.
			if ( this.autoDestroy && this.disposingHandlers != null )
			{
				this.disposingHandlers();
			}
        }
        
        #region Constructors
        [MethodImpl(MethodImplOptions.NoInlining)]
        public MemoryMonitor()
        {
        }
        #endregion
    }
}
