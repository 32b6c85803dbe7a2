/*
 * Exposes a static native switch for how Collada root node children are loaded, and wraps a native
 * handle whose destruction is tied to disposal. The switch can only be set: the property forwards
 * the value straight to native code. The handle follows a fixed sequence: InitSelf stores it and
 * attaches a destroy handler, explicit IDisposable disposal runs once, and Dispose2 calls the
 * handler only when autoDestroy is true. The class never calls InitSelf itself, so a plain
 * instance holds a zero handle.
 */
namespace Ixtarex.Engine
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using Ixtarex.Templates;
    
    public unsafe class IrrFactory : IDisposable, INativeReference
    {
        
        #region Properties - public static
        /// <summary>
        /// Set-only. Each assignment goes straight to native code and nothing is cached here, so
        /// the class keeps no local copy of the setting.
        /// </summary>
        public static Boolean SkipColladaRootNodeChildren
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                IrrFactory_SetSkipColladaRootNodeChildren(value);
            }
        }
        #endregion
        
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
        [DllImport("__Internal", EntryPoint="IrrFactory_Destruct", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void IrrFactory_Destruct(IntPtr self);
        
        #endregion
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void InitSelf(IntPtr _self, Boolean autoDestroy = true)
        {
            this.self = _self;
            this.autoDestroy = autoDestroy;
            // Runs after the two stores, so the handler it attaches captures the handle just set.
            this.CloseHandle();
        }
        
        #region Methods
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CloseHandle()
        {
            // Copied per call, so the handler destroys the handle current at attach time even if
            // self changes later.
            var tempSelf = this.self;
            Disposing -= CloseHandle;
            Disposing += delegate {
                if ( IntPtr.Zero != tempSelf )
                {
                    IrrFactory_Destruct(tempSelf);
                    // Clearing the captured copy makes a repeated run of this handler skip the
                    // native destroy.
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
				// Set before Dispose2 so that repeated IDisposable.Dispose calls do nothing after
				// the first.
				this.disposed = true;
				this.Dispose2(true);
				GC.SuppressFinalize(this);
			}
        }
        #endregion
        
        #region Methods
        /// <summary>
        /// Empty; the handle is destroyed only through the IDisposable interface, for example by a
        /// using statement.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
        }
        #endregion
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void Dispose2(Boolean disposing)
        {
			// For example, after InitSelf(h, false) the handler for h is attached but never run
			// here, so h is not destroyed.
			if ( this.autoDestroy && this.disposingHandlers != null )
			{
				this.disposingHandlers();
			}
        }
        
        #region Constructors
        [MethodImpl(MethodImplOptions.NoInlining)]
        public IrrFactory()
        {
        }
        #endregion
        
        #region DllImports
        [DllImport("__Internal", EntryPoint="IrrFactory_GetSkipColladaRootNodeChildren", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern Boolean IrrFactory_GetSkipColladaRootNodeChildren();
        
        /// <summary>
        /// U1 marshals the bool as a single byte: 1 for true, 0 for false.
        /// </summary>
        [DllImport("__Internal", EntryPoint="IrrFactory_SetSkipColladaRootNodeChildren", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void IrrFactory_SetSkipColladaRootNodeChildren([MarshalAs(UnmanagedType.U1)] Boolean value);
        
        #endregion
    }
}
