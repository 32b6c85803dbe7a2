/*
 * Opens and closes native files through static calls, and wraps a native handle whose destruction
 * is tied to disposal. A file handle from OpenFile is not owned by any NativeFileSystem instance.
 * Disposing an instance never closes it; each non-zero handle must be passed to CloseFile by its
 * caller. The instance handle follows the usual sequence: InitSelf stores it and attaches a
 * destroy handler, IDisposable disposal runs once, and Dispose2 calls the handler only when
 * autoDestroy is true. The class never calls InitSelf itself.
 */
namespace Ixtarex.Engine
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using Ixtarex.Templates;
    
    public unsafe class NativeFileSystem : IDisposable, INativeReference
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
        [DllImport("__Internal", EntryPoint="NativeFileSystem_Destruct", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void NativeFileSystem_Destruct(IntPtr self);
        
        /// <summary>
        /// The open mode is a raw int passed unchanged; no check in this class limits its range.
        /// </summary>
        [DllImport("__Internal", EntryPoint="NativeFileSystem_OpenFile", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern IntPtr NativeFileSystem_OpenFile(String filename, Int32 openMode);
        
        [DllImport("__Internal", EntryPoint="NativeFileSystem_CloseFile", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void NativeFileSystem_CloseFile(IntPtr file);
        #endregion
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void InitSelf(IntPtr _self, Boolean autoDestroy = true)
        {
            this.self = _self;
            this.autoDestroy = autoDestroy;
            // Attaches the destroy handler in both modes; Dispose2 decides from autoDestroy
            // whether it runs.
            this.CloseHandle();
        }
        
        #region Methods
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CloseHandle()
        {
            // Copied per call, so a handler destroys the handle current at attach time, not
            // whatever self holds at disposal.
            var tempSelf = this.self;
            Disposing -= CloseHandle;
            Disposing += delegate {
                if ( IntPtr.Zero != tempSelf )
                {
                    NativeFileSystem_Destruct(tempSelf);
                    // Zeroing the captured copy prevents a second destroy of the same handle by
                    // this handler.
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
				// Set first, so repeated IDisposable.Dispose calls never reach Dispose2 again.
				this.disposed = true;
				this.Dispose2(true);
				GC.SuppressFinalize(this);
			}
        }
        #endregion
        
        #region Methods
        /// <summary>
        /// Empty; this path neither destroys the handle nor closes any file opened through
        /// OpenFile.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
        }
        #endregion
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void Dispose2(Boolean disposing)
        {
			// After InitSelf(h, false) the handler for h is attached but skipped here, so h
			// outlives disposal.
			if ( this.autoDestroy && this.disposingHandlers != null )
			{
				this.disposingHandlers();
			}
        }
        
        #region Methods - public static
        /// <summary>
        /// Opens a file under the data paths. The handle is zero when no such file exists.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IntPtr OpenFile(String filename, Int32 openMode)
        {
            return NativeFileSystem_OpenFile(filename, openMode);
        }

        /// <summary>
        /// Pass only a non-zero handle from OpenFile, and close each one once; this class does not
        /// track which files are open.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void CloseFile(IntPtr file)
        {
            NativeFileSystem_CloseFile(file);
        }
        
        #endregion
        
        #region Constructors
        [MethodImpl(MethodImplOptions.NoInlining)]
        public NativeFileSystem()
        {
        }
        #endregion
    }
}
