/*
 * Creates a native scope object as soon as an instance is constructed, and destroys it when the
 * instance is disposed through IDisposable. Unlike the other wrappers in the same namespace,
 * InitSelf here only stores the handle and the autoDestroy flag. ConstructNative attaches the
 * destroy handler separately, after InitSelf. Disposal runs once and calls that handler from
 * Dispose2 when autoDestroy is true.
 */
namespace Ixtarex.Engine
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using Ixtarex.Templates;
    
    /// <summary>
    /// The constructor creates the native object at once through ConstructNative, which passes
    /// autoDestroy true and attaches the destroy handler, so by default disposal destroys it.
    /// </summary>
    public unsafe class TalrolinMirrorThreadScope : IDisposable, INativeReference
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
        [DllImport("__Internal", EntryPoint="TalrolinMirrorThreadScope_Destruct", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void TalrolinMirrorThreadScope_Destruct(IntPtr self);
        
        [DllImport("__Internal", EntryPoint="TalrolinMirrorThreadScope_Construct", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern IntPtr TalrolinMirrorThreadScope_Construct();
        #endregion
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void InitSelf(IntPtr _self, Boolean autoDestroy = true)
        {
            // Attaches no handler, so a handle set only through this method is never destroyed by
            // disposal.
            this.self = _self;
            this.autoDestroy = autoDestroy;
        }
        
        #region Methods
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CloseHandle()
        {
            // Reads self when CloseHandle runs, which is why ConstructNative must call InitSelf
            // first; in the other order the handler would capture zero and destroy nothing.
            var tempSelf = this.self;
            Disposing -= CloseHandle;
            Disposing += delegate {
                if ( IntPtr.Zero != tempSelf )
                {
                    TalrolinMirrorThreadScope_Destruct(tempSelf);
                    // Clearing the captured copy keeps this handler from destroying the scope
                    // twice.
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
				// Set before Dispose2, so the native scope is destroyed at most once even if
				// Dispose is called again.
				this.disposed = true;
				this.Dispose2(true);
				GC.SuppressFinalize(this);
			}
        }
        #endregion
        
        #region Methods
        /// <summary>
        /// Empty; ending the scope needs IDisposable.Dispose, for example through a using
        /// statement.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
        }
        #endregion
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void Dispose2(Boolean disposing)
        {
			// True for instances built by the constructor, since ConstructNative passes true and
			// attaches the handler.
			if ( this.autoDestroy && this.disposingHandlers != null )
			{
				this.disposingHandlers();
			}
        }
        
        #region Methods - protected
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void ConstructNative()
        {
            var ret = TalrolinMirrorThreadScope_Construct();
            this.InitSelf(ret, true);
            // Must follow InitSelf, which has just stored the handle this call copies into the
            // destroy handler.
            this.CloseHandle();
        }
        
        #endregion
        
        #region Constructors
        [MethodImpl(MethodImplOptions.NoInlining)]
        public TalrolinMirrorThreadScope()
        {
            // A virtual call from the constructor: an override runs before any derived constructor
            // body, so it cannot rely on fields that body sets.
            ConstructNative();
        }
        #endregion
    }
}
